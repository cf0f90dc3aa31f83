// Stand-in for the Revit API (Element.IsValidType and ChangeTypeId): an element takes another type of the same kind
// and category as its own, for a family instance a symbol of any family of its category.
namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        public bool IsValidType(ElementId typeId)
        {
            var current = Document?.GetElement(GetTypeId()) as ElementType;
            var type = Document?.GetElement(typeId) as ElementType;
            return current != null && type != null && type.GetType() == current.GetType() && type.categoryId == current.categoryId;
        }

        // An element named after its type takes the new type's name.
        public ElementId ChangeTypeId(ElementId typeId)
        {
            if (!IsValidType(typeId))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The type is not valid for the element.");
            Document.CheckModifiable();
            var old = Document.GetElement(GetTypeId());
            if (name == old.Name) name = Document.GetElement(typeId).Name;
            this.typeId = typeId;
            return Id;
        }
    }
}
