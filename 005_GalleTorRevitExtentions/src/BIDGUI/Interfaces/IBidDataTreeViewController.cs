/*
 * Tree-view controller contract that also holds a read-write UcBidData user control.
 */
using GalleTor.Revit.Extentions.BIDGUI.UserControls;

namespace GalleTor.Revit.Extentions.BIDGUI.Interfaces
{
    public interface IBidDataTreeViewController : ITreeViewController
    {
        UcBidData BidData { get; set; }
    }
}
