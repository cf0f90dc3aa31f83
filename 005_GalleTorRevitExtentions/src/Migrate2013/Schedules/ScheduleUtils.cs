using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Migrate2013.Schedules
{
    public static class ScheduleUtils
    {
        /// <summary>
        /// The category a schedule of the grid is made for: the grid's one category when a schedule can list it;
        /// the invalid id for several categories or one that can't be scheduled.
        /// </summary>
        public static ElementId GetCategoryIdForSchedule(List<Category> categories)
        {
            if (categories == null || categories.Count != 1 || categories[0] == null)
            {
                return ElementId.InvalidElementId;
            }
            ElementId categoryId = categories[0].Id;
            return ViewSchedule.IsValidCategoryForSchedule(categoryId) ? categoryId : ElementId.InvalidElementId;
        }
    }
}
