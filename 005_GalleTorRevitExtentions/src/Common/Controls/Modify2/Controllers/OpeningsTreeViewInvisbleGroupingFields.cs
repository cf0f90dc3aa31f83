/*
 * Supplies a fixed list of two field names through the property that
 * ITreeViewInvisbleGroupingFields requires: the shared opening change-type field name and the
 * literal "OpeningUID".
 */
using System.Collections.Generic;

using GalleTor.Revit.Extentions;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    public class OpeningsTreeViewInvisbleGroupingFields: ITreeViewInvisbleGroupingFields
    {
        private List<string> invisibleGroupingFields;
        public List<string> InvisibleGroupingFields
        {
            get { return invisibleGroupingFields; }
            set { invisibleGroupingFields = value; }
        }

        /// <summary>
        /// The list is built once per instance, so callers that need other fields replace it
        /// through the setter.
        /// </summary>
        public OpeningsTreeViewInvisbleGroupingFields()
        {
            var strInvisibleGroupingFields = new List<string>();
            strInvisibleGroupingFields.Add(GlobalParametersOpenings.ChangeTypeOpeningFiledName);
            strInvisibleGroupingFields.Add("OpeningUID");
            invisibleGroupingFields = strInvisibleGroupingFields;
        }
    }
}
