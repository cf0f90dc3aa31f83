/*
 * Names, seeds, reads and writes the grid's per-category settings files: the selected parameters,
 * and the grouping together with its configuration name. Init must run first with the names from
 * GetCategorySelectedParameterXmlFile, since every other method reads or writes through them. When
 * no working file exists, a library copy is put in its place; when there is still none, the
 * readers fall back to the form's defaults. The grouping file is reread on each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.BIDGUI.BidDataTableBuilder;
using GalleTor.Revit.Extentions.BIDGUI.Forms;
using GalleTor.Revit.Extentions.Common.Interfaces;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance
{
    /// <summary>
    /// The grid's working files: the selected parameters (sp_&lt;Category&gt;.xml) and the grouping
    /// (grouping_sp_&lt;Category&gt;.xml) in the application-data folder. A missing working file is
    /// taken from the library's BidData folder, else from the form's defaults.
    /// </summary>
    public class ElementInfoBidDataController : IMulticonfigurationController
    {
        public const string LibraryFolder = "BidData";
        public const string MultiCategoryName = "_MultiCategoryConfig";

        public string selectedParametersFileName;
        public string groupingFileName;
        public List<string> FormDefaultGrouping;
        public List<ParameterInfo> FormDefaultParameters;
        public string LibraryLocation;
        public IDefaultConfigurationControler DefaultConfiguration { get; set; }

        private ElementFilter _filter;
        private ElementFilterSelected _filterSelected;

        /// <summary>sp_Doors.xml and grouping_sp_Doors.xml for Doors; the multi-category names for more than one category.</summary>
        public void GetCategorySelectedParameterXmlFile(List<Category> categories, out string selectedParametersFile, out string groupingFile)
        {
            // A null or empty list, like a list of several categories, gets the multi-category
            // file names.
            string name = categories != null && categories.Count == 1 ? categories[0].Name : MultiCategoryName;
            selectedParametersFile = GlobalConstantsBid.Prefix_sp_ + name + ".xml";
            groupingFile = GlobalConstantsBid.Prefix_Grouping + selectedParametersFile;
        }

        public void Init(string selectedParametersFile, string groupingFile)
        {
            selectedParametersFileName = selectedParametersFile;
            groupingFileName = groupingFile;
            // The names are stored before anything reads the files, and each file is seeded from
            // the library only when no working copy exists.
            CopyLibraryDefault(selectedParametersFileName);
            CopyLibraryDefault(groupingFileName);
        }

        private void CopyLibraryDefault(string fileName)
        {
            // With no library location set nothing is copied, and the readers fall back to the
            // form's defaults.
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(LibraryLocation)) return;
            string target = ApplicationData.GetFileName(fileName, ApplicationData.FileExistsAction.None);
            // An existing working file is kept; the source is the BidData folder under
            // LibraryLocation, with only the file name part of fileName.
            if (!File.Exists(target))
                GalleTor.Utilities.InputOutputUtilities.CopyFile(Path.Combine(LibraryLocation, LibraryFolder, Path.GetFileName(fileName)), target);
        }

        /// <summary>The grouping of the working file, or the form's default grouping when there is none.</summary>
        public void InitializeFilters()
        {
            // Read from disk on every call, so each caller sees what was last written.
            _filterSelected = ApplicationData.DeserializeXml(typeof(ElementFilterSelected), groupingFileName) as ElementFilterSelected;
            if (_filterSelected == null)
            {
                _filterSelected = new ElementFilterSelected();
                // The form's default list is copied so later edits do not change it, and the file
                // is written at once so it exists from then on.
                _filterSelected.Fields = FormDefaultGrouping == null ? new List<string>() : new List<string>(FormDefaultGrouping);
                ApplicationData.SerializeXml(_filterSelected, groupingFileName);
            }
        }

        public List<string> GetSelectedGroupFields()
        {
            InitializeFilters();
            return _filterSelected.Fields ?? new List<string>();
        }

        public List<ParameterInfo> LoadSelectedParameters()
        {
            List<ParameterInfo> parameters = ApplicationData.DeserializeXml(typeof(List<ParameterInfo>), selectedParametersFileName) as List<ParameterInfo>;
            // Unlike the grouping, default parameters are returned without being written to the
            // file.
            if (parameters == null)
                parameters = FormDefaultParameters == null ? new List<ParameterInfo>() : new List<ParameterInfo>(FormDefaultParameters);
            return parameters;
        }

        public void SaveSelectedParameters(List<ParameterInfo> parameters)
        {
            ApplicationData.SerializeXml(parameters, selectedParametersFileName);
        }

        /// <summary>
        /// Lets the user order the grouping fields out of the given ones (else the grouping
        /// columns and the selected parameters); true when a new grouping was saved.
        /// </summary>
        public bool InvokeGroupingSelection(string caption, List<Field> availableFields)
        {
            InitializeFilters();
            _filter = new ElementFilter { SerializationName = groupingFileName, Fields = availableFields };
            // With no fields given, the grouping columns followed by the selected parameters are
            // offered.
            if (_filter.Fields == null)
            {
                _filter.Fields = BidDataBidGroupingConstants.GetBidGroupingParameterInfos(true)
                    .Concat(LoadSelectedParameters()).Select(p => new Field { Name = p.Name, mlCode = p.mlCode }).ToList();
            }
            FormSortDgv form = new FormSortDgv(_filter, _filterSelected, caption);
            return form.ShowDialog() == DialogResult.OK;
        }

        public bool ChangeConfigurationName(string newName)
        {
            InitializeFilters();
            _filterSelected.ConfigurationName = newName;
            ApplicationData.SerializeXml(_filterSelected, groupingFileName);
            // Always returns true once the file has been written.
            return true;
        }

        public string GetConfigurationName()
        {
            InitializeFilters();
            return _filterSelected.ConfigurationName;
        }

        public string GetLibraryLocation()
        {
            return LibraryLocation;
        }

        public string GetSerializationName()
        {
            return Path.GetFileNameWithoutExtension(selectedParametersFileName);
        }
    }
}
