// Stand-in for the Revit API (ElementFilter, ElementParameterFilter, FilterableValueProvider,
// ParameterValueProvider, FilterRule, FilterStringRule, FilterStringRuleEvaluator, FilterStringEquals,
// LogicalOrFilter, ElementCategoryFilter, BoundingBoxIntersectsFilter, ElementIntersectsElementFilter;
// FilteredElementCollector.WherePasses): element filters over the in-memory model.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter : System.IDisposable
    {
        internal ElementFilter(bool inverted) { Inverted = inverted; }
        /// <summary>
        /// Dispose does nothing in this stub; in Revit it releases the native object behind the
        /// filter.
        /// </summary>
        public void Dispose() { }

        internal abstract bool Passes(Element element);

        public bool Inverted { get; }
        /// <summary>
        /// A null element gives false here, whereas Revit throws an ArgumentNullException for a
        /// null argument.
        /// </summary>
        public bool PassesFilter(Element element) => element != null && Passes(element) != Inverted;
        public bool PassesFilter(Document document, ElementId id) => PassesFilter(document?.GetElement(id));
    }

    public partial class FilteredElementCollector
    {
        public FilteredElementCollector WherePasses(ElementFilter filter) =>
            Where((filter ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("filter")).PassesFilter);
    }

    public abstract class FilterableValueProvider
    {
        internal abstract Parameter ParameterOf(Element element);
    }

    // The parameter of the id: a built-in parameter's id, or the id of a shared or project parameter.
    public class ParameterValueProvider : FilterableValueProvider
    {
        public ParameterValueProvider(ElementId parameter) { Parameter = parameter ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("parameter"); }
        public ElementId Parameter { get; set; }
        internal override Parameter ParameterOf(Element element) => element.parameters.FirstOrDefault(p => p.Id == Parameter);
    }

    public abstract class FilterRule
    {
        internal abstract bool Passes(Element element);
        public bool ElementPasses(Element element) => element != null && Passes(element);
    }

    public abstract class FilterStringRuleEvaluator
    {
        public abstract bool Evaluate(string lhs, string rhs, bool caseSensitive);
    }

    public class FilterStringEquals : FilterStringRuleEvaluator
    {
        public override bool Evaluate(string lhs, string rhs, bool caseSensitive) =>
            string.Equals(lhs, rhs, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }

    // Passes elements whose parameter is a text parameter with a value that the evaluator accepts.
    public class FilterStringRule : FilterRule
    {
        readonly FilterableValueProvider provider;
        readonly FilterStringRuleEvaluator evaluator;
        readonly bool caseSensitive;

        public FilterStringRule(FilterableValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive)
        {
            provider = valueProvider ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("valueProvider");
            this.evaluator = evaluator ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("evaluator");
            RuleString = ruleString ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("ruleString");
            this.caseSensitive = caseSensitive;
        }

        public string RuleString { get; set; }
        public FilterStringRuleEvaluator GetEvaluator() => evaluator;

        internal override bool Passes(Element element)
        {
            var p = provider.ParameterOf(element);
            return p != null && p.StorageType == StorageType.String && evaluator.Evaluate(p.AsString() ?? "", RuleString, caseSensitive);
        }
    }

    // Passes elements that pass every rule.
    public class ElementParameterFilter : ElementFilter
    {
        readonly List<FilterRule> rules;

        public ElementParameterFilter(FilterRule rule) : this(rule, false) { }
        public ElementParameterFilter(FilterRule rule, bool inverted) : base(inverted)
        {
            rules = new List<FilterRule> { rule ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("rule") };
        }

        public IList<FilterRule> GetRules() => rules.ToList();
        internal override bool Passes(Element element) => rules.All(r => r.ElementPasses(element));
    }

    public class LogicalOrFilter : ElementFilter
    {
        readonly List<ElementFilter> filters;

        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : this(new List<ElementFilter> { filter1, filter2 }) { }
        public LogicalOrFilter(IList<ElementFilter> filters) : base(false)
        {
            if (filters == null || filters.Count == 0 || filters.Any(f => f == null))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The filters must be given, at least one.");
            this.filters = filters.ToList();
        }

        public IList<ElementFilter> GetFilters() => filters.ToList();
        internal override bool Passes(Element element) => filters.Any(f => f.PassesFilter(element));
    }

    public class ElementCategoryFilter : ElementFilter
    {
        public ElementCategoryFilter(BuiltInCategory category) : this(category, false) { }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : base(inverted) { CategoryId = new ElementId(category); }
        public ElementCategoryFilter(ElementId categoryId) : base(false) { CategoryId = categoryId ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("categoryId"); }

        public ElementId CategoryId { get; }
        internal override bool Passes(Element element) => (int)element.categoryId == CategoryId.IntegerValue;
    }

    // Elements whose box (of their solids, else of their location) meets the outline.
    public class BoundingBoxIntersectsFilter : ElementFilter
    {
        readonly Outline outline;
        readonly double tolerance;

        public BoundingBoxIntersectsFilter(Outline outline) : this(outline, 0) { }
        public BoundingBoxIntersectsFilter(Outline outline, double tolerance) : base(false)
        {
            this.outline = outline ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("outline");
            this.tolerance = tolerance;
        }

        internal override bool Passes(Element element) => SolidOverlap.Box(element)?.Intersects(outline, tolerance) == true;
    }

    // Elements whose solids share inner points with the element's solids; touching alone is not intersecting.
    public class ElementIntersectsElementFilter : ElementFilter
    {
        readonly Element element;

        public ElementIntersectsElementFilter(Element element) : this(element, false) { }
        public ElementIntersectsElementFilter(Element element, bool inverted) : base(inverted)
        {
            this.element = element ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("element");
        }

        public ElementId GetElement() => element.Id;

        internal override bool Passes(Element other)
        {
            var mine = SolidOverlap.Of(element);
            return SolidOverlap.Of(other).Any(b => mine.Any(a => SolidOverlap.Intersect(a, b)));
        }
    }

    // Solid against solid on the kernel's faces and edges; not part of Revit's API.
    internal static class SolidOverlap
    {
        const double Tol = GeometryTolerance.Vertex;
        static readonly XYZ ray = new XYZ(0.5773, 0.6124, 0.5402).Normalize();

        internal static List<Solid> Of(Element e) =>
            e?.get_Geometry(new Options())?.Solids().Where(s => s.faces.Count > 0 && Math.Abs(s.Volume) > 1e-9).ToList() ?? new List<Solid>();

        internal static Outline Box(Element e)
        {
            var boxes = Of(e).Select(s => s.Box()).Where(b => b != null).ToList();
            var points = boxes.SelectMany(b => new[] { b.MinimumPoint, b.MaximumPoint }).ToList();
            // A family instance's geometry reaches its connectors, each as wide as its size.
            if (e is IConnectorOwner o && e is FamilyInstance)
                for (int i = 0; i < o.ConnectorCount; i++)
                {
                    double r = Math.Max(o.GetConnectorSize(i, 0), Math.Max(o.GetConnectorSize(i, 1), o.GetConnectorSize(i, 2)) / 2);
                    var at = o.ConnectorFrame(i).Origin;
                    points.Add(at - new XYZ(r, r, r));
                    points.Add(at + new XYZ(r, r, r));
                }
            if (points.Count == 0 && e is SpatialElement se) points.AddRange(se.PrismCorners());
            if (points.Count == 0 && e.Location is LocationPoint lp) points.Add(lp.Point);
            if (points.Count == 0 && e.Location is LocationCurve lc) points.AddRange(SolidMath.Extremes(lc.Curve, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ));
            if (points.Count == 0) return null;
            var box = new Outline(points[0], points[0]);
            foreach (var p in points) box.AddPoint(p);
            return box;
        }

        // A corner, an edge's middle or the centroid of one lies inside the other, or an edge of one crosses a
        // face of the other inside both.
        internal static bool Intersect(Solid a, Solid b)
        {
            Outline ba = a.Box(), bb = b.Box();
            if (ba == null || bb == null || !ba.Intersects(bb, Tol)) return false;
            return Probes(a).Any(p => Inside(b, bb, p)) || Probes(b).Any(p => Inside(a, ba, p)) || Crosses(a, b) || Crosses(b, a);
        }

        static IEnumerable<XYZ> Probes(Solid s) =>
            s.edges.SelectMany(e => new[] { e.curve.GetEndPoint(0), e.curve.Evaluate(0.5, true) }).Concat(new[] { s.ComputeCentroid() });

        // Strictly inside: off the boundary, and a ray from the point crosses the faces an odd number of times.
        static bool Inside(Solid s, Outline box, XYZ p)
        {
            if (!box.Contains(p, 0) || s.faces.Any(f => f.Project(p) is IntersectionResult r && r.Distance < Tol)) return false;
            double reach = box.MinimumPoint.DistanceTo(box.MaximumPoint) + p.DistanceTo(box.MinimumPoint) + 1;
            var line = Line.CreateBound(p, p + ray * reach);
            return s.faces.Sum(f => f.Intersect(line, out var hits) == SetComparisonResult.Overlap && hits != null ? hits.Size : 0) % 2 == 1;
        }

        static bool Crosses(Solid a, Solid b) =>
            a.edges.Any(e => b.faces.Any(f => f.Intersect(e.curve, out var hits) == SetComparisonResult.Overlap && hits != null
                && hits.Cast<IntersectionResult>().Any(h => h.XYZPoint.DistanceTo(e.curve.GetEndPoint(0)) > Tol
                    && h.XYZPoint.DistanceTo(e.curve.GetEndPoint(1)) > Tol && !f.OnBoundary(h.XYZPoint))));
    }
}
