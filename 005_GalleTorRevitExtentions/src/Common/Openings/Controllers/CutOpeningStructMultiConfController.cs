/*
 * Configuration controller for the structural cut-opening browser, with no layout of its own. It
 * turns off selection-based filtering when created and when data is closed. On close it also calls
 * refreshCallback with an empty string and reapplies the sort filter of the browser's current
 * controller. Exceptions are swallowed throughout.
 */
namespace GalleTor.Revit.Extentions.Common.Openings.Controllers
{
    using System;
    using Common.Controls;
    using Common.Controls.Modify2.Controllers.ModifyModlessFormControls;
    using TaskExecuteExtensions;
    using CutOpening;

    internal class CutOpeningStructMultiConfController : Modless_MulticonfigurationController
    {
        /// <summary>
        /// Called with an empty string on CloseDataRefresh; its return value is ignored.
        /// </summary>
        public System.Func<string, bool> refreshCallback;

        public CutOpeningStructMultiConfController(string ConfigurationFolder)
            : base(ConfigurationFolder)
        {
            try
            {
                // If the base class leaves SortFilterController unset, this step is skipped.
                if (SortFilterController != null)
                {
                    SortFilterController.FromSelection = false;
                }
            }
            catch
            {
            }
        }

        public override void CloseDataRefresh()
        {
            if (SortFilterController != null)
            {
                SortFilterController.FromSelection = false;
            }
            try
            {
                if (this.refreshCallback != null)
                {
                    this.refreshCallback("");
                }
                // Uses the controller now registered on the browser, which may be another
                // instance, and skips it when that controller or its sort filter is null.
                if (_elementBrowser.FormMultiConfigurationController != null && _elementBrowser.FormMultiConfigurationController.SortFilterController != null)
                {
                    _elementBrowser.FormMultiConfigurationController.SetSortFilter();
                }
            }
            catch
            {
            }
        }
    }
}
