using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Binding;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// What a binding controller reads from a virtual grid.
    /// </summary>
    public interface IVirtualGridManager
    {
        Document Doc { get; }
        SpatialElement Space { get; }
        GroupToGroupBinding Binding { get; }
        IElementInsertion InsertManager { get; }
        string VGridID { get; }
        int RealSubComponentCount { get; }
        XYZ[,] GetCoords();
    }
}
