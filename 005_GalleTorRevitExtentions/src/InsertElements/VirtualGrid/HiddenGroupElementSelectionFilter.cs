using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// Accepts a family instance of any category that belongs to a hidden group: a virtual grid or a group
    /// bound to one.
    /// </summary>
    public class HiddenGroupElementSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element element)
        {
            FamilyInstance fi = element as FamilyInstance;
            if (fi == null || fi.Category == null)
            {
                return false;
            }
            return RvtGroup.GetGroupID(fi) != RvtGroup.INVALID_GROUP_ID || RvtGroup.GetGroup(fi) != RvtGroup.INVALID_GROUP;
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
