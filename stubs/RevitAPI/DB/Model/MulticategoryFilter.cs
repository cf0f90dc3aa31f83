// Stand-in for the Revit API (ElementMulticategoryFilter): passes the elements of any of the categories.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementMulticategoryFilter : ElementFilter
    {
        readonly List<ElementId> categoryIds;

        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds, bool inverted) : base(inverted)
        {
            this.categoryIds = (categoryIds ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("categoryIds")).ToList();
        }

        internal override bool Passes(Element element) => categoryIds.Any(id => id.IntegerValue == (int)element.categoryId);

        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) : this(categories, false) { }

        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted)
            : this((categories ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("categories")).Select(c => new ElementId(c)).ToList(), inverted) { }
    }
}
