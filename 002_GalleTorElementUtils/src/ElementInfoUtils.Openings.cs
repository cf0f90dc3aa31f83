using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static partial class ElementInfoUtils
    {
        /// <summary>
        /// Changes the element's type. Revit may replace the element by a new one: its id is returned and element
        /// then refers to it; otherwise InvalidElementId. typeIsWell tells whether the element had the type already
        /// (the caller, ElementPair.UpdateType, counts a change as done when it had not).
        /// </summary>
        public static ElementId ChangeTypeId(ref Element element, ElementId typeId, ref bool typeIsWell)
        {
            typeIsWell = element.GetTypeId() == typeId;
            ElementId changed = element.ChangeTypeId(typeId);
            if (changed != null && changed != ElementId.InvalidElementId)
            {
                Element replaced = element.Document.GetElement(changed);
                if (replaced != null)
                    element = replaced;
            }
            return changed;
        }

        /// <summary>The facing orientation of a family instance; null for other elements.</summary>
        public static XYZ GetFacingOrientation(this Element element)
        {
            return (element as FamilyInstance)?.FacingOrientation;
        }

        /// <summary>The hand orientation of a family instance; null for other elements.</summary>
        public static XYZ GetHandOrientation(this Element element)
        {
            return (element as FamilyInstance)?.HandOrientation;
        }
    }
}
