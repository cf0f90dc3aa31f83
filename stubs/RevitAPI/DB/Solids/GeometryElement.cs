// Stand-in for the Revit API (Options, ViewDetailLevel, GeometryElement, GeometryInstance): the geometry of
// an element, its solids in model coordinates and its family instances with their symbol geometry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewDetailLevel { Undefined = 0, Coarse = 1, Medium = 2, Fine = 3 }

    // The stand-in's boxes look the same at every detail level and in every view.
    public class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
        public View View { get; set; }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;

        internal GeometryElement(IEnumerable<GeometryObject> objects) { this.objects = objects.ToList(); }

        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public GeometryElement GetTransformed(Transform transform) => Transformed(transform, r => r);

        internal GeometryElement Transformed(Transform transform, Func<Reference, Reference> references) =>
            new GeometryElement(objects.Select(o =>
                o is Solid s ? s.Transformed(transform, references)
                : o is GeometryInstance gi ? new GeometryInstance(gi.Symbol, transform.Multiply(gi.Transform), gi.symbolGeometry, gi.instanceId)
                : o is Curve c ? c.CreateTransformed(transform) : o));

        // Axis-aligned in model coordinates (identity Transform); null when there is no solid.
        public BoundingBoxXYZ GetBoundingBox()
        {
            var boxes = Solids().Select(s => s.Box()).Where(b => b != null).ToList();
            if (boxes.Count == 0) return null;
            var box = new Outline(boxes[0].MinimumPoint, boxes[0].MaximumPoint);
            foreach (var b in boxes) { box.AddPoint(b.MinimumPoint); box.AddPoint(b.MaximumPoint); }
            return new BoundingBoxXYZ { Min = box.MinimumPoint, Max = box.MaximumPoint };
        }

        // The solids in model coordinates, those of instances included.
        internal IEnumerable<Solid> Solids() =>
            objects.SelectMany(o => o is Solid s ? new[] { s } : o is GeometryInstance gi ? gi.GetInstanceGeometry().Solids() : Enumerable.Empty<Solid>());
    }

    // Symbol geometry is in the symbol's coordinates; Transform places it in the model. References of
    // instance geometry point at the instance ("id:0:INSTANCE:symbolId:index:SURFACE").
    public class GeometryInstance : GeometryObject
    {
        internal readonly GeometryElement symbolGeometry;
        internal readonly ElementId instanceId;

        internal GeometryInstance(ElementType symbol, Transform transform, GeometryElement symbolGeometry, ElementId instanceId)
        {
            Symbol = symbol; Transform = transform; this.symbolGeometry = symbolGeometry; this.instanceId = instanceId;
        }

        public ElementType Symbol { get; }
        public Transform Transform { get; }
        public GeometryElement SymbolGeometry => symbolGeometry;

        public GeometryElement GetSymbolGeometry() => symbolGeometry;
        public GeometryElement GetInstanceGeometry() => GetInstanceGeometry(Transform.Identity);

        // The instance's geometry moved further by transform.
        public GeometryElement GetInstanceGeometry(Transform transform) =>
            symbolGeometry.Transformed(transform.Multiply(Transform), r => instanceId == ElementId.InvalidElementId ? r : r.ThroughInstance(instanceId));
    }
}
