using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Supplies an element browser with the fields it may group by and the grouping chosen from them.
    /// </summary>
    public abstract class BidBrowserControler
    {
        public abstract void GetFilter(out ElementFilter filter, out ElementFilterSelected filterSelected);
    }
}
