/*
 * Internal contract for a read-write list of invisible grouping field names.
 */
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    internal interface ITreeViewInvisbleGroupingFields
    {
        List<string> InvisibleGroupingFields { get; set; }
    }
}
