/*
 * Opens the element filtering form for the active Revit document and selects the elements the user
 * picks there. The form gets one ElementFilterInfo naming the document file, and settings come
 * from the application-data filter file or, failing that, a default door filter. The save and load
 * buttons are hidden, and selection runs only after the form closes with OK.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;

using GalleTor.Revit.Extentions.Utilities;
using GalleTor.ElementExtentions;
namespace GalleTor.Revit.Extentions.ElementsFilter
{
    /// <summary>
    /// Класс для отбора элементов в проекте
    /// </summary>
    public class ElementsFilter
    {
        public static Result FilterElements(UIApplication uiApp)
        {
            ProgressUtilities.Show(Ac.Mui.Localization.GetString("messageReadingProject"));

            List<string> stringCaptions = new List<string>();

            // The single filter entry identifies the source by the file name taken from the
            // document's PathName. Its caption key is added to stringCaptions just after, at the
            // matching index.
            ElementFilterInfo settings1 = new ElementFilterInfo { Document = GalleTor.Utilities.InputOutputUtilities.GetFileName(uiApp.ActiveUIDocument.Document.PathName)};

            List<ElementFilterInfo> elFilters = new List<ElementFilterInfo>() { settings1 };
            stringCaptions.Add("globalCaptionDocument");
            FormElementFiltering form = new FormElementFiltering(uiApp, null, 
                elFilters, 
                stringCaptions, true, FormElementFiltering.ElementInfoTypeEnum.FromExtentions);

            //загружаем настройки фильтра из файла
            string loadFile = ApplicationData.GetFileName(GlobalConstants.File_FilterFile, false);
            // The bool returned here, together with form.Filter, decides whether the default
            // settings below replace what was loaded.
            bool checkLoad = form.LoadSettings(loadFile, false);

            //если файл с настройками не найден или настройки не получилось загузить - заполняем по умолчанию
            if (!checkLoad || form.Filter == null)
            {
                // DefaultValue builds a new object on every read, so adding the door entry here
                // changes no shared instance.
                zaltezaChoosedCategories ch_c = zaltezaChoosedCategories.DefaultValue;

                ch_c.dataFilters.Add(new ElementFilterInfo 
                { 
                    Category = uiApp.ActiveUIDocument.Document.Settings.Categories[BuiltInCategory.OST_Doors].Name
                });
               
                FormElementFiltering.ElementFilterFormSettings set = new FormElementFiltering.ElementFilterFormSettings();

                set.FilterSettings = ch_c;

                // The FilteringFields from DefaultValue are Category and Level, which become
                // globalCaptionCategory and globalCaptionLevel. The Contains check stops a name
                // that already has the prefix from getting it twice. GroupingFields keep their
                // plain names.
                foreach (var filterEl in set.FilterSettings.FilteringFields)
                {
                    //добавляем к названию параметра необыодимый префикс
                    //добавляем префикс
                    if (!filterEl.FieldName.Contains("globalCaption"))
                    {
                        filterEl.FieldName = "globalCaption" + filterEl.FieldName;
                    }
                }

                form.Settings = set;
            }

            //уберем кнопки для сохранения настроек в форме фильтра
            HideUnnecessaryButtons(form);

            // The progress display is closed before ShowDialog, which blocks until the form
            // closes.
            ProgressUtilities.Hide();
            form.ShowDialog();

            if (form.DialogResult == DialogResult.OK)
            {
                ElementInfoCS.SelectElements(uiApp.ActiveUIDocument, form.SelectedElementsInfo, true);
            }

            return Result.Cancelled;
            
        }
        /// <summary>
        /// Уммирает кнопки для сохранения настроек в форме фильтра
        /// </summary>
        private static void HideUnnecessaryButtons(FormElementFiltering form)
        {
            form.buttonSaveFile.Visible = false;
            form.buttonLoadFile.Visible = false;
        }
    }
}
