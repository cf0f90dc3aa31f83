/*
 * Chooses the default grouping fields and parameter columns for a mapping form, based on whether
 * the current grouping file name contains ParametersFileName. GetFilter first reads any previously
 * saved selection, then lets the base class build the filter. If nothing was saved, it adds
 * defaults and writes them back. DefaultColumnsInitialization either applies the supplied
 * parameter columns or falls back to the base defaults.
 */
using System;
using System.Collections.Generic;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers;
using GalleTor.Revit.Extentions.Utilities;


namespace GalleTor.Revit.Extentions.MappingUtilities.Controllers
{
    public class CommonCommandsController: Modify2CommonCommandsCntroller
    {
        #region Fields

        private List<ParameterInfo> _defaultParameterColumns;
        private List<string> _defaulGroupingFields;
        internal string ParametersFileName;

        #endregion

        #region Constructors

        public CommonCommandsController()
        {
        }

        /// <summary>
        /// The lists are stored as given, not copied; a null or empty list turns off the matching
        /// default behaviour below.
        /// </summary>
        public CommonCommandsController(
            List<ParameterInfo> DefaultParameterColumns, 
            List<string> DefaulGroupingFields)
        {
            _defaultParameterColumns = DefaultParameterColumns;
            _defaulGroupingFields = DefaulGroupingFields;
        }
        #endregion

        #region Override Methods

        public override void GetFilter(out ElementFilter  filter, out ElementFilterSelected filterSelected)
        {
            bool groupingIsEmpty = false;

            ElementFilter tempFilter = new ElementFilter();
            tempFilter.Fields = new List<Field>();
            tempFilter.Groups = new List<Group>();
            tempFilter.SerializationName = groupingFileName;

            // The saved selection is read before base.GetFilter runs, so the empty check reflects
            // only what was stored earlier.
            var tempSelected = tempFilter.DeserializeSelected();
            if (tempSelected == null)
            {
                groupingIsEmpty = true;
            }
            else if (tempSelected.Fields.Count == 0)
            {
                groupingIsEmpty = true;
            }

            base.GetFilter(out filter, out filterSelected);
            // Defaults are only injected when the stored selection had no fields, default grouping
            // fields exist and ParametersFileName is set; otherwise the base result is returned
            // unchanged.
            if (groupingIsEmpty && _defaulGroupingFields != null && _defaulGroupingFields.Count > 0 && 
                !string.IsNullOrWhiteSpace(ParametersFileName))
            {
                if (filterSelected.Fields.Contains("Level"))
                {
                    filterSelected.Fields.Remove("Level");
                }
                // Substring match: with ParametersFileName "Params", a groupingFileName of
                // "Params_Grouping" uses the supplied defaults. "Level" stays removed unless it is
                // one of them, and duplicates are skipped.
                if (groupingFileName.Contains(ParametersFileName))
                {
                    foreach (var field in _defaulGroupingFields)
                    {
                        if (!filterSelected.Fields.Contains(field))
                        {
                            filterSelected.Fields.Add(field);
                        }
                    }
                }
                else
                {
                    // Other forms get "Level" back, along with the "Common" group.
                    if (!filterSelected.Fields.Contains("Level"))
                    {
                        filterSelected.Fields.Add("Level");
                    }

                    if (!filterSelected.Groups.Contains("Common"))
                    {
                        filterSelected.Groups.Add("Common");
                    }
                }
                // Persisting the defaults means the next call finds a non-empty selection and
                // skips this block.
                filter.SerializeSelected(filterSelected);
            }
        }

        public override void DefaultColumnsInitialization()
        {
            if (string.IsNullOrEmpty(groupingFileName) || ParametersFileName == null || (!string.IsNullOrEmpty(groupingFileName) &&
                !groupingFileName.Contains(ParametersFileName)))
            {
                base.DefaultColumnsInitialization();
                return;
            }
            // When the defaults list is null or empty, neither the supplied columns nor the base
            // defaults are applied.
            if (groupingFileName.Contains(ParametersFileName) && 
                _defaultParameterColumns != null && _defaultParameterColumns.Count > 0)
            {
                try
                {
                    FormDefaultParameters = _defaultParameterColumns;
                    ApplicationData.SerializeXml(_defaultParameterColumns, selectedParametersFileName);
                }
                catch
                {
                    // If serializing the defaults throws, the base defaults are used instead.
                    base.DefaultColumnsInitialization();
                }
            }
        }
        #endregion
    }
}
