using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Controllers;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Forms;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.MultiConfig;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark
{
    /// <summary>
    /// Sort &amp; Mark: the user picks or edits a configuration of the category, then the elements are
    /// numbered and their marks written. The caller owns the transaction.
    /// </summary>
    public static class SortMark
    {
        /// <summary>
        /// Numbers the elements of the category (elements keeps only those) into the parameter. The
        /// configurations are kept per category under libraryLocation/SortMark. False when nothing is left
        /// to number or the dialog is cancelled; sortedElements then stays empty.
        /// </summary>
        public static bool Sort(UIApplication uiApp, Category category, string parameterName, ref List<Element> elements, out List<Element> sortedElements, string libraryLocation, bool enableEnums, bool enableSubNumbering)
        {
            sortedElements = new List<Element>();
            elements = elements.Where(x => x.Category != null && x.Category.Id == category.Id).ToList();
            if (elements.Count == 0)
                return false;

            SMConfigRepository repository = new SMConfigRepository(Path.Combine(libraryLocation, "SortMark"), category, parameterName);
            repository._uiApp = uiApp;

            SMConfig config = new SMConfig(category, parameterName);
            config.EnableEnums = enableEnums;
            config.EnableSubNumbering = enableSubNumbering;
            config.SetData(uiApp);
            SMParameters parameters = SMParameterAnalizer.CollectParameters(config, elements);

            using (FormSortMark form = new FormSortMark(parameters, ref config, false, elements.Count))
            {
                form._uiApp = uiApp;
                form.EnableEnums = enableEnums;
                form.EnableSubNumbering = enableSubNumbering;
                form.PredefinedParameters = config.PredefinedParameters;
                new SMMultiConfigPresenter(form, repository);

                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                config = form.config;
            }

            SMNumbering.SortMarkElements(elements, config, out sortedElements);
            return true;
        }
    }
}
