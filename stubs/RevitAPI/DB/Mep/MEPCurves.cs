// Stand-in for the Revit API (MEPCurve, MEPCurveType, Pipe, PipeType, Duct, DuctType, CableTray, CableTrayType,
// Conduit, ConduitType): curves with a location line, a size from their parameters, connectors at both ends
// pointing outward (and curve connectors where takeoffs sit), and a cylinder or box along the line as geometry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB.Plumbing;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;

namespace Autodesk.Revit.DB
{
    public class MEPCurveType : ElementType
    {
        RoutingPreferenceManager routing;
        public RoutingPreferenceManager RoutingPreferenceManager => routing ?? (routing = new RoutingPreferenceManager(this));

        internal override void MapIds(Func<ElementId, ElementId> map) { base.MapIds(map); RoutingPreferenceManager.MapIds(map); }
        internal override void Save(XElement x) { base.Save(x); RoutingPreferenceManager.Save(x); }
        internal override void Load(XElement x)
        {
            base.Load(x);
            RoutingPreferenceManager.Load(x);
            // The type's name, read-only, as Revit gives every type.
            if (get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_NAME) == null)
            {
                var p = AddBuiltIn(BuiltInParameter.ALL_MODEL_TYPE_NAME, "Type Name", StorageType.String);
                p.IsReadOnly = true;
                p.computed = () => Name;
            }
        }
    }

    public class MEPCurve : HostObject, IConnectorOwner
    {
        static readonly CultureInfo C = CultureInfo.InvariantCulture;
        internal readonly ConnectorLinks links = new ConnectorLinks();
        // Curve connectors of takeoffs: the normalized parameter on the curve and the outward direction.
        internal readonly List<(double t, XYZ direction)> taps = new List<(double, XYZ)>();
        internal ElementId systemId = ElementId.InvalidElementId;
        ConnectorManager manager;

        public ConnectorManager ConnectorManager => manager ?? (manager = new ConnectorManager(this));
        public MEPSystem MEPSystem => Document?.GetElement(systemId) as MEPSystem;
        public Level ReferenceLevel
        {
            get => Document?.GetElement(LevelId) as Level;
            set
            {
                if (value == null || value.Document != Document) throw new ArgumentException("The level is not a level of this document.");
                Document.CheckModifiable();
                LevelId = value.Id;
            }
        }

        public double Diameter => Shape == ConnectorProfileType.Round ? Size(DiameterParameter) : throw NotShape();
        public double Width => Shape != ConnectorProfileType.Round ? Size(WidthParameter) : throw NotShape();
        public double Height => Shape != ConnectorProfileType.Round ? Size(HeightParameter) : throw NotShape();

        Exception NotShape() => new Autodesk.Revit.Exceptions.InvalidOperationException("The curve's shape is " + Shape + ".");
        /// <summary>
        /// A size parameter that the element lacks reads as 0 in this stub, so Diameter, Width and
        /// Height return 0 for such a curve; a pipe, duct or cable tray that Revit creates carries
        /// the size parameters of its shape.
        /// </summary>
        double Size(BuiltInParameter bip) => get_Parameter(bip)?.AsDouble() ?? 0;

        internal virtual ConnectorProfileType Shape => ConnectorProfileType.Round;
        internal virtual Domain CurveDomain => Domain.DomainUndefined;
        internal virtual BuiltInParameter DiameterParameter => BuiltInParameter.INVALID;
        internal virtual BuiltInParameter WidthParameter => BuiltInParameter.INVALID;
        internal virtual BuiltInParameter HeightParameter => BuiltInParameter.INVALID;
        // The diameter the geometry shows (a pipe's outer diameter).
        internal virtual double OuterDiameter => Size(DiameterParameter);
        internal Curve Curve => (Location as LocationCurve)?.Curve;

        // The half-size of the curve across direction, from its axis to its surface.
        internal double HalfSizeAlong(XYZ direction)
        {
            if (Shape == ConnectorProfileType.Round) return OuterDiameter / 2;
            var f = Connector.FrameAt(XYZ.Zero, Curve.ComputeDerivatives(0, true).BasisX);
            return Math.Abs(direction.DotProduct(f.BasisX)) * Size(WidthParameter) / 2 + Math.Abs(direction.DotProduct(f.BasisY)) * Size(HeightParameter) / 2;
        }

        ConnectorLinks IConnectorOwner.Links => links;
        int IConnectorOwner.ConnectorCount => Curve == null ? 0 : 2 + taps.Count;

        Transform IConnectorOwner.ConnectorFrame(int index)
        {
            var curve = Curve;
            if (index < 2)
            {
                XYZ tangent = curve.ComputeDerivatives(index, true).BasisX.Normalize();
                return Connector.FrameAt(curve.GetEndPoint(index), index == 0 ? -tangent : tangent);
            }
            var (t, direction) = taps[index - 2];
            return Connector.FrameAt(curve.Evaluate(t, true) + direction * HalfSizeAlong(direction), direction);
        }

        ConnectorType IConnectorOwner.ConnectorKind(int index) => index < 2 ? ConnectorType.End : ConnectorType.Curve;
        ConnectorProfileType IConnectorOwner.ConnectorShape(int index) => Shape;
        Domain IConnectorOwner.ConnectorDomain(int index) => CurveDomain;
        FlowDirectionType IConnectorOwner.ConnectorFlowDirection(int index) => FlowDirectionType.Bidirectional;
        double IConnectorOwner.ConnectorFlow(int index) =>
            (get_Parameter(BuiltInParameter.RBS_PIPE_FLOW_PARAM) ?? get_Parameter(BuiltInParameter.RBS_DUCT_FLOW_PARAM))?.AsDouble() ?? 0;

        double IConnectorOwner.GetConnectorSize(int index, int dimension) =>
            dimension == 0 ? Size(DiameterParameter) / 2 : Size(dimension == 1 ? WidthParameter : HeightParameter);

        // Sizing a curve's connector sizes the curve.
        void IConnectorOwner.SetConnectorSize(int index, int dimension, double value)
        {
            var bip = dimension == 0 ? DiameterParameter : dimension == 1 ? WidthParameter : HeightParameter;
            var p = get_Parameter(bip) ?? AddBuiltIn(bip, dimension == 0 ? "Diameter" : dimension == 1 ? "Width" : "Height", StorageType.Double);
            p.Set(dimension == 0 ? value * 2 : value);
        }

        // A cylinder or box along the location line; none for other curves or without a size.
        internal override List<GeometryObject> BuildGeometry(Options options)
        {
            if (!(Curve is Line line)) return new List<GeometryObject>();
            var f = Connector.FrameAt(line.GetEndPoint(0), line.Direction);
            XYZ o = f.Origin, x = f.BasisX, y = f.BasisY;
            CurveLoop loop;
            if (Shape == ConnectorProfileType.Round)
            {
                double r = OuterDiameter / 2;
                if (!(r > 0)) return new List<GeometryObject>();
                loop = CurveLoop.Create(new List<Curve> { Arc.Create(o, r, 0, Math.PI, x, y), Arc.Create(o, r, Math.PI, 2 * Math.PI, x, y) });
            }
            else
            {
                double w = Size(WidthParameter) / 2, h = Size(HeightParameter) / 2;
                if (!(w > 0 && h > 0)) return new List<GeometryObject>();
                XYZ[] c = { o - x * w - y * h, o + x * w - y * h, o + x * w + y * h, o - x * w + y * h };
                loop = CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(c[i], c[(i + 1) % 4])).ToList());
            }
            return GeometryOf(options, Solid.Extrude(new[] { loop }, line.Direction, line.Length));
        }

        // The location line with the end that connector index sits on moved to point; it must keep its direction
        // and Revit's shortest length. Not part of Revit's API.
        internal Line EndMoved(int index, XYZ point)
        {
            var line = (Line)Curve;
            XYZ other = line.GetEndPoint(1 - index), old = line.GetEndPoint(index);
            if ((point - other).DotProduct(old - other) <= 0 || point.DistanceTo(other) < GeometryTolerance.ShortCurve)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The curve " + Id + " is too short for the fitting.");
            return index == 0 ? Line.CreateBound(point, other) : Line.CreateBound(other, point);
        }

        internal void MoveEnd(int index, XYZ point) => ((LocationCurve)Location).Curve = EndMoved(index, point);

        // Splits the curve at point: this keeps the part up to point, a copy of it takes the rest together
        // with the connections of its end. Not part of Revit's API.
        internal MEPCurve SplitAt(XYZ point)
        {
            var line = (Line)Curve;
            XYZ p0 = line.GetEndPoint(0), p1 = line.GetEndPoint(1);
            var copy = (MEPCurve)Activator.CreateInstance(GetType(), true);
            copy.categoryId = categoryId; copy.typeId = typeId; copy.LevelId = LevelId; copy.systemId = systemId;
            if (this is Pipe pipe) ((Pipe)copy).IsPlaceholder = pipe.IsPlaceholder;
            Document.Add(copy);
            copy.Name = Name;
            foreach (var p in parameters)
                copy.AddParameter(p.Definition, p.StorageType, p.value).IsReadOnly = p.IsReadOnly;
            copy.Location = new LocationCurve(Line.CreateBound(point, p1));
            ((LocationCurve)Location).Curve = Line.CreateBound(p0, point);
            foreach (var (index, owner, other) in links.items.Where(l => l.index == 1).ToList())
            {
                links.Remove(index, owner, other);
                copy.links.Add(1, owner, other);
                if (Document.GetElement(owner) is IConnectorOwner o)
                {
                    o.Links.Remove(other, Id, 1);
                    o.Links.Add(other, copy.Id, 1);
                }
            }
            return copy;
        }

        // Moving turns the takeoff directions with the curve.
        internal override void TransformBy(Transform transform)
        {
            base.TransformBy(transform);
            for (int i = 0; i < taps.Count; i++) taps[i] = (taps[i].t, transform.OfVector(taps[i].direction).Normalize());
        }

        internal override void MapIds(Func<ElementId, ElementId> map)
        {
            base.MapIds(map);
            systemId = map(systemId);
            var mapped = links.items.Select(l => (l.index, map(l.owner), l.other)).ToList();
            links.items.Clear();
            links.items.AddRange(mapped);
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            if (systemId != ElementId.InvalidElementId) x.SetAttributeValue("system", systemId.IntegerValue);
            foreach (var (t, d) in taps)
                x.Add(ModelXml.WriteXYZ("Tap", d, "", new XElement("Tap", new XAttribute("t", t.ToString("R", C)))));
            links.Save(x, this);
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            systemId = new ElementId((int?)x.Attribute("system") ?? -1);
            foreach (var tx in x.Elements("Tap"))
                taps.Add(((double)tx.Attribute("t"), ModelXml.ReadXYZ(tx)));
            links.Load(x);
        }

        // The shared part of Pipe.Create and the others; not part of Revit's API.
        internal static T NewCurve<T>(Document document, BuiltInCategory category, ElementId typeId, ElementId levelId, XYZ start, XYZ end)
            where T : MEPCurve, new()
        {
            if (document == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            if (start == null || end == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException(start == null ? "startPoint" : "endPoint");
            if (start.DistanceTo(end) < GeometryTolerance.ShortCurve) throw new ArgumentException("The points are too close to each other.");
            if (!(document.GetElement(levelId) is Level)) throw new ArgumentException("levelId is not the id of a level.");
            var curve = document.Add(new T { categoryId = category, typeId = typeId, LevelId = levelId });
            curve.Name = document.GetElement(typeId).Name;
            curve.Location = new LocationCurve(Line.CreateBound(start, end));
            return curve;
        }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeType : MEPCurveType
    {
        Segment FirstSegment => Document?.GetElement(RoutingPreferenceManager.GetMEPPartId(RoutingPreferenceRuleGroupType.Segments,
            new RoutingConditions(RoutingPreferenceErrorLevel.None))) as Segment;

        // The pipe schedule of the type's first segment (an old member of Revit's API).
        public PipeScheduleType Class => Document?.GetElement((FirstSegment as PipeSegment)?.ScheduleTypeId ?? ElementId.InvalidElementId) as PipeScheduleType;

        // The size a new pipe of this type gets: the smallest size for sizing of its first segment, else 6".
        internal double DefaultDiameter() =>
            FirstSegment?.GetSizes().Where(s => s.UsedInSizing).Select(s => (double?)s.NominalDiameter).FirstOrDefault() ?? 0.5;
    }

    // Diameter is the nominal size (RBS_PIPE_DIAMETER_PARAM); the geometry shows the outer diameter that the
    // segment chosen by the type's routing preferences lists for that size.
    public class Pipe : MEPCurve
    {
        public bool IsPlaceholder { get; internal set; }

        public PipeType PipeType
        {
            get => Document?.GetElement(GetTypeId()) as PipeType;
            set
            {
                if (value == null || value.Document != Document) throw new ArgumentException("The pipe type is not a type of this document.");
                Document.CheckModifiable();
                typeId = value.Id;
            }
        }

        internal override Domain CurveDomain => Domain.DomainPiping;
        internal override BuiltInParameter DiameterParameter => BuiltInParameter.RBS_PIPE_DIAMETER_PARAM;

        internal override double OuterDiameter
        {
            get
            {
                double d = Diameter;
                var conditions = new RoutingConditions(RoutingPreferenceErrorLevel.None);
                conditions.AppendCondition(new RoutingCondition(d));
                var segment = PipeType == null ? null : Document.GetElement(PipeType.RoutingPreferenceManager.GetMEPPartId(RoutingPreferenceRuleGroupType.Segments, conditions)) as Segment;
                var size = segment?.GetSizes().FirstOrDefault(s => Math.Abs(s.NominalDiameter - d) < 1e-9);
                return size != null && size.OuterDiameter > 0 ? size.OuterDiameter : d;
            }
        }

        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            New(document, systemTypeId, pipeTypeId, levelId, startPoint, endPoint, false);

        // A placeholder: a pipe without geometry of its own, shown as its line, that connects without fittings.
        public static Pipe CreatePlaceholder(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            New(document, systemTypeId, pipeTypeId, levelId, startPoint, endPoint, true);

        static Pipe New(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ start, XYZ end, bool placeholder)
        {
            if (!(document?.GetElement(pipeTypeId) is PipeType type)) throw new ArgumentException("pipeTypeId is not the id of a pipe type.");
            if (!(document.GetElement(systemTypeId) is PipingSystemType)) throw new ArgumentException("systemTypeId is not the id of a piping system type.");
            var pipe = NewCurve<Pipe>(document, placeholder ? BuiltInCategory.OST_PlaceHolderPipes : BuiltInCategory.OST_PipeCurves, pipeTypeId, levelId, start, end);
            pipe.IsPlaceholder = placeholder;
            pipe.AddBuiltIn(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, "Diameter", StorageType.Double, type.DefaultDiameter());
            pipe.AddBuiltIn(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM, "System Type", StorageType.ElementId, systemTypeId);
            return pipe;
        }

        internal override List<GeometryObject> BuildGeometry(Options options) =>
            IsPlaceholder ? (Curve == null ? new List<GeometryObject>() : new List<GeometryObject> { Curve.Clone() }) : base.BuildGeometry(options);

        internal override void Save(XElement x) { base.Save(x); if (IsPlaceholder) x.SetAttributeValue("placeholder", true); }
        internal override void Load(XElement x) { base.Load(x); IsPlaceholder = (bool?)x.Attribute("placeholder") ?? false; }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctType : MEPCurveType
    {
        public ConnectorProfileType Shape { get; internal set; } = ConnectorProfileType.Round;

        internal override void Save(XElement x) { base.Save(x); x.SetAttributeValue("shape", Shape); }
        internal override void Load(XElement x) { base.Load(x); Shape = (ConnectorProfileType)Enum.Parse(typeof(ConnectorProfileType), (string)x.Attribute("shape") ?? "Round"); }
    }

    // Round ducts take RBS_CURVE_DIAMETER_PARAM, rectangular and oval ones RBS_CURVE_WIDTH_PARAM and
    // RBS_CURVE_HEIGHT_PARAM; an oval duct's geometry is its box.
    public class Duct : MEPCurve
    {
        public DuctType DuctType => Document?.GetElement(GetTypeId()) as DuctType;
        internal override ConnectorProfileType Shape => DuctType?.Shape ?? ConnectorProfileType.Round;
        internal override Domain CurveDomain => Domain.DomainHvac;
        internal override BuiltInParameter DiameterParameter => BuiltInParameter.RBS_CURVE_DIAMETER_PARAM;
        internal override BuiltInParameter WidthParameter => BuiltInParameter.RBS_CURVE_WIDTH_PARAM;
        internal override BuiltInParameter HeightParameter => BuiltInParameter.RBS_CURVE_HEIGHT_PARAM;
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class CableTrayType : MEPCurveType { }
    public class ConduitType : MEPCurveType { }

    public class CableTray : MEPCurve
    {
        internal override ConnectorProfileType Shape => ConnectorProfileType.Rectangular;
        internal override Domain CurveDomain => Domain.DomainCableTrayConduit;
        internal override BuiltInParameter WidthParameter => BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM;
        internal override BuiltInParameter HeightParameter => BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM;
    }

    public class Conduit : MEPCurve
    {
        internal override Domain CurveDomain => Domain.DomainCableTrayConduit;
        internal override BuiltInParameter DiameterParameter => BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM;
    }
}
