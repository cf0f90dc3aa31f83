/*
 * Builds the summary figures for a gravity-point error report from the static log held by
 * GravityPointErrorLoger. The constructor copies the log items and picks a project name and an SDC
 * name. It then counts created entries and counts distinct element ids among the rest as warnings.
 * The initial property values stay in place when the static log is null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Tallenex.Revit.Extensions.Forms.GravityPointErrorReport
{
    public class GravityPointErrorLogerVM
    {
        public string ProjectName { get; set; } = "";

        public string SDCName { get; set; } = "-Various-";

        public int CreatedUpdatedCount { get; set; } = 6;

        public int WarningCount { get; set; } = 3;

        public int OkCount { get; set; } = 1;

        /// <summary>
        /// Field initializers run before the constructor body, so this list is already set when the
        /// null check runs.
        /// </summary>
        public List<AssemblyErrorLogItem> LogItems = GravityPointErrorLoger.LogItems?.ToList();

        public GravityPointErrorLogerVM()
        {
            if (LogItems != null)
            {
                SDCName = GravityPointErrorLoger.SDCName;
                // Deduplicates the shared static list in place; with ["A","A"] one name remains,
                // and SDCName keeps the logger's value.
                if (GravityPointErrorLoger.SDCNames.Count > 1)
                {
                    GravityPointErrorLoger.SDCNames = GravityPointErrorLoger.SDCNames.Distinct().ToList();
                    if (GravityPointErrorLoger.SDCNames.Count > 1)
                    {
                        SDCName = "-Various-";
                    }
                }

                var firstElem = LogItems.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.GetProjectName()));
                if (firstElem != null)
                {
                    ProjectName = firstElem.GetProjectName();
                }
                CreatedUpdatedCount = LogItems.Count(x => x.TypeOfLogItem == ReportItemType.AssemblyCreated);
                // Created items are counted first and then removed from this copy of the log list, so
                // the warning count below covers only the remaining entries.
                LogItems.RemoveAll(x => x.TypeOfLogItem == ReportItemType.AssemblyCreated);
                // Several entries for one element count as a single warning.
                WarningCount = LogItems.Select(x => x.ElementIdInteger).Distinct().Count();
                OkCount = CreatedUpdatedCount;
            }
        }
    }
}
