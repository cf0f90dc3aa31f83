/*
 * Contract exposing a read-write SortFilterControllerOpenings as the sort and filter controller.
 */
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces
{
    public interface IBidBrowserSortFilter3
    {
        SortFilterControllerOpenings SortFilterController { get; set; }
    }
}
