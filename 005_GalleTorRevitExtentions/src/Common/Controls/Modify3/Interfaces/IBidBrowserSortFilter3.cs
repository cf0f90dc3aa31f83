using GalleTor.Revit.Extentions.Common.Controls.Modify3.Controllers;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces
{
    public interface IBidBrowserSortFilter3
    {
        SortFilterController3 SortFilterController { get; set; }
    }
}
