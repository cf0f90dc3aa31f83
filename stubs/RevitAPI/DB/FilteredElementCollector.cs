// Stand-in for the Revit API (FilteredElementCollector): filters over the document's elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        IEnumerable<Element> items;

        /// <summary>
        /// This collector starts with every element and can be read before any filter is applied,
        /// unlike Revit, which throws when a collector with no filter is queried.
        /// </summary>
        public FilteredElementCollector(Document document) { items = document.elements.Values.ToList(); }
        public FilteredElementCollector(Document document, ElementId viewId) { items = ShownIn(document, viewId); }
        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            items = elementIds.Select(document.GetElement).Where(e => e != null).ToList();
        }

        FilteredElementCollector Where(Func<Element, bool> predicate) { items = items.Where(predicate).ToList(); return this; }

        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.categoryId == category);
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => Where(e => (int)e.categoryId == categoryId.IntegerValue);
        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
        // Elements that belong to no one view; the stand-in's view-specific elements are linked CAD files placed in a view.
        public FilteredElementCollector WhereElementIsViewIndependent() =>
            Where(e => !(e is ImportInstance i && i.OwnerViewId != ElementId.InvalidElementId));
        public FilteredElementCollector Excluding(ICollection<ElementId> ids) => Where(e => !ids.Contains(e.Id));

        public IList<Element> ToElements() => items.ToList();
        public ICollection<ElementId> ToElementIds() => items.Select(e => e.Id).ToList();
        public Element FirstElement() => items.FirstOrDefault();
        public ElementId FirstElementId() => items.FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => items.Count();
        public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
