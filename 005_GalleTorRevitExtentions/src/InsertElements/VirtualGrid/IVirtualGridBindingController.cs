using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// Brings the group bound to a virtual grid in line with the grid.
    /// </summary>
    public interface IVirtualGridBindingController
    {
        List<InsertedElement> CheckBinding(IVirtualGridManager vgManger);
    }
}
