/*
 * Collects the settings for the mapping dialog in public properties, which callers must fill
 * before calling ShowMappingForm. ShowMappingForm builds the MODIFY2_Mapping form and gives it a
 * CommonCommandsController made from the default parameter columns and grouping fields. It copies
 * the categories, storage names and column data onto the form, then shows the form modally. The
 * form's DialogResult is returned to the caller. The storage names and GUID here match the
 * defaults in MappingProjectInfoPersistance, so both point at the same stored mapping when left
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.MappingUtilities.Controllers;
using GalleTor.Revit.Extentions.MappingUtilities.Forms;
using GalleTor.Revit.Extentions.MappingUtilities.Persistance;
using GalleTor.ElementExtentions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Element = Autodesk.Revit.DB.Element;

namespace GalleTor.Revit.Extentions.MappingUtilities
{
    public class MappingManager
    {
        #region ==== Fields ====
        private UIApplication _uiApp;

        public List<ElementInfoCS> AllElements { get; set; }

        public HashSet<ElementInfoCS> InitialElements { get; set; }

        public List<Document> AllDocuments { get; set; }

        public HashSet<Int32> PredefinedCategories { get; set; }

        //List of available columns for parameter selection
        public List<ParameterInfo> DefaultParameterColumns { get; set; }

        public List<string> DefaulGroupingFields { get; set; }

        public bool EnableMultipleCategories { get; set; }

        public List<MappingColumnData> mappingColumnData { get; set; }

        /// <summary>
        /// The dialog receives this name with its extension, while the controller gets the bare
        /// name, e.g. "SelectedParameters.xml" becomes "SelectedParameters".
        /// </summary>
        public string File_SelectedParametersFile = "SelectedParameters.xml";

        public string Mapping_SchemaName = "CutOpeningMappingDataSchema";
        public string Mapping_FieldName = "CutOpeningMappingDataField";
        public string Mapping_Documentation = "Schema for CutOpening element types mapping";
        public Guid Mapping_Persistance_GUID = new Guid("A490E546-E9B4-4E22-98D1-7A069B7724C8");
        public string CodeID = "E2D22849-8F60-47E6-906F-A97E8921A74A";

        #endregion

        #region ==== Constructors ====
        public MappingManager(UIApplication uiApp)
        {
            _uiApp = uiApp;
        }
        #endregion

        #region ==== Methods: Public ====

        /// <summary>
        /// Properties are passed on as they stand, including any still null. The caller sets the
        /// dialog caption through formCapture.
        /// </summary>
        public DialogResult ShowMappingForm(string formCapture)
        {
            var formMapping = new MODIFY2_Mapping();

            var formMappingController = new CommonCommandsController(DefaultParameterColumns, DefaulGroupingFields);

            formMappingController.ParametersFileName = System.IO.Path.GetFileNameWithoutExtension(File_SelectedParametersFile);

            formMapping.FormController = formMappingController;

            formMapping.CategoryIds = PredefinedCategories;

            // With EnableMultipleCategories false, the form's button for picking categories is
            // disabled, so the user works with PredefinedCategories.
            if (!EnableMultipleCategories)
            {
                formMapping.DissablePickCategoriesButton(true);
            }

            formMapping.Mapping_SchemaName = Mapping_SchemaName;
            formMapping.Mapping_FieldName = Mapping_FieldName;
            formMapping.Mapping_Documentation = Mapping_Documentation;
            formMapping.Mapping_Persistance_GUID = Mapping_Persistance_GUID;

            formMapping.mappingColumnData = mappingColumnData;

            formMapping.Text = formCapture;

            // Shows the form modally, so the method does not go on until the dialog closes.
            formMapping.ShowDialog(_uiApp, AllDocuments, AllElements, InitialElements, File_SelectedParametersFile);

            return formMapping.DialogResult;

        }
        #endregion
    }
}
