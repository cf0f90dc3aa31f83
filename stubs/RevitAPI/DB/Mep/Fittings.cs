// Stand-in for the Revit API (MEPModel, MechanicalFitting, PartType, FamilyInstance.MEPModel, Creation.Document's
// New*Fitting): an instance's connectors are its family's ConnectorElements moved by the instance; a new fitting is
// the family that the routing preferences of the curve's type give, turned onto the connectors, placed where their
// axes meet, with the curves trimmed to it and everything connected.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;

namespace Autodesk.Revit.DB
{
    // The numbers are the stand-in's; a family's part type is its FAMILY_CONTENT_PART_TYPE parameter.
    public enum PartType
    {
        Undefined = 0, Normal = 1, DuctMounted = 2, JunctionBox = 3, AttachesTo = 4, BreaksInto = 5, Elbow = 6, Tee = 7,
        Transition = 8, Cross = 9, Cap = 10, TapPerpendicular = 11, TapAdjustable = 12, Offset = 13, Union = 14,
        PanelBoard = 15, Transformer = 16, SwitchBoard = 17, OtherPanel = 18, EquipmentSwitch = 19, Switch = 20,
        ValveBreaksInto = 21, SpudPerpendicular = 22, SpudAdjustable = 23, Damper = 24, Wye = 25, LateralTee = 26,
        LateralCross = 27, Pants = 28, MultiPort = 29, ValveNormal = 30,
    }

    public class MEPModel
    {
        internal readonly FamilyInstance owner;
        ConnectorManager manager;
        internal MEPModel(FamilyInstance owner) { this.owner = owner; }
        public ConnectorManager ConnectorManager => manager ?? (manager = new ConnectorManager(owner));
    }

    public class MechanicalFitting : MEPModel
    {
        internal MechanicalFitting(FamilyInstance owner) : base(owner) { }
        public PartType PartType => FamilyConnectors.PartTypeOf(owner.Symbol?.Family);
    }

    // The connector elements of a family's document, read once per family content. Not part of Revit's API.
    internal static class FamilyConnectors
    {
        static readonly ConditionalWeakTable<XElement, List<ConnectorElement>> cache = new ConditionalWeakTable<XElement, List<ConnectorElement>>();

        internal static List<ConnectorElement> Of(Family family) =>
            family?.content == null ? new List<ConnectorElement>()
            : cache.GetValue(family.content, c => ModelXml.FromXml(new XElement(c), null, family.Name).elements.Values.OfType<ConnectorElement>().ToList());

        internal static PartType PartTypeOf(Family family) =>
            (PartType)(family?.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE)?.AsInteger() ?? 0);

        internal static bool IsFitting(BuiltInCategory category) =>
            category == BuiltInCategory.OST_PipeFitting || category == BuiltInCategory.OST_DuctFitting
            || category == BuiltInCategory.OST_CableTrayFitting || category == BuiltInCategory.OST_ConduitFitting;
    }

    // An instance whose family has connectors (or is a fitting) has an MEPModel, a MechanicalFitting for the
    // fitting categories. Its connectors keep the family's sizes unless set on the instance.
    public partial class FamilyInstance : IConnectorOwner
    {
        // A turn applied before the rotation about Z, for fittings that are not upright; null for none.
        internal Transform tilt;
        internal readonly ConnectorLinks links = new ConnectorLinks();
        internal readonly Dictionary<int, double?[]> connectorSizes = new Dictionary<int, double?[]>();
        MEPModel mepModel;

        public MEPModel MEPModel
        {
            get
            {
                bool fitting = FamilyConnectors.IsFitting(categoryId);
                if (!fitting && FamilyConnectors.Of(Symbol?.Family).Count == 0) return null;
                return mepModel ?? (mepModel = fitting ? new MechanicalFitting(this) : new MEPModel(this));
            }
        }

        ConnectorElement FamilyConnector(int index) => FamilyConnectors.Of(Symbol?.Family)[index];

        ConnectorLinks IConnectorOwner.Links => links;
        int IConnectorOwner.ConnectorCount => FamilyConnectors.Of(Symbol?.Family).Count;

        Transform IConnectorOwner.ConnectorFrame(int index)
        {
            var c = FamilyConnector(index);
            Transform t = GetTransform(), f = Connector.FrameAt(c.Origin, c.Direction);
            return new Transform(t.OfPoint(c.Origin), t.OfVector(f.BasisX), t.OfVector(f.BasisY), t.OfVector(f.BasisZ));
        }

        ConnectorType IConnectorOwner.ConnectorKind(int index) => ConnectorType.End;
        ConnectorProfileType IConnectorOwner.ConnectorShape(int index) => FamilyConnector(index).Shape;
        Domain IConnectorOwner.ConnectorDomain(int index) => FamilyConnector(index).Domain;

        FlowDirectionType IConnectorOwner.ConnectorFlowDirection(int index) =>
            (FlowDirectionType)(FamilyConnector(index).get_Parameter(BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM)?.AsInteger() ?? 0);

        double IConnectorOwner.ConnectorFlow(int index)
        {
            var c = FamilyConnector(index);
            return (c.get_Parameter(BuiltInParameter.RBS_PIPE_FLOW_PARAM) ?? c.get_Parameter(BuiltInParameter.RBS_DUCT_FLOW_PARAM))?.AsDouble() ?? 0;
        }

        double IConnectorOwner.GetConnectorSize(int index, int dimension)
        {
            if (connectorSizes.TryGetValue(index, out var sizes) && sizes[dimension] != null) return sizes[dimension].Value;
            var c = FamilyConnector(index);
            return dimension == 0 ? (c.get_Parameter(BuiltInParameter.RBS_CONNECTOR_DIAMETER_PARAM)?.AsDouble() ?? 0) / 2
                : c.get_Parameter(dimension == 1 ? BuiltInParameter.RBS_CONNECTOR_WIDTH_PARAM : BuiltInParameter.RBS_CONNECTOR_HEIGHT_PARAM)?.AsDouble() ?? 0;
        }

        void IConnectorOwner.SetConnectorSize(int index, int dimension, double value)
        {
            if (!connectorSizes.TryGetValue(index, out var sizes)) connectorSizes[index] = sizes = new double?[3];
            sizes[dimension] = value;
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            if (tilt != null) x.Add(ModelXml.WriteXYZ("TiltX", tilt.BasisX), ModelXml.WriteXYZ("TiltY", tilt.BasisY));
            string[] names = { "radius", "width", "height" };
            foreach (var kv in connectorSizes)
                x.Add(new XElement("ConnectorSize", new XAttribute("connector", kv.Key),
                    Enumerable.Range(0, 3).Where(i => kv.Value[i] != null).Select(i => new XAttribute(names[i], kv.Value[i].Value.ToString("R", CultureInfo.InvariantCulture)))));
            links.Save(x, this);
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            if (x.Element("TiltX") != null)
            {
                XYZ bx = ModelXml.ReadXYZ(x.Element("TiltX")), by = ModelXml.ReadXYZ(x.Element("TiltY"));
                tilt = new Transform(XYZ.Zero, bx, by, bx.CrossProduct(by));
            }
            foreach (var sx in x.Elements("ConnectorSize"))
                connectorSizes[(int)sx.Attribute("connector")] = new[] { (double?)sx.Attribute("radius"), (double?)sx.Attribute("width"), (double?)sx.Attribute("height") };
            links.Load(x);
        }
    }

    // How the New*Fitting methods place a fitting; not part of Revit's API. Everything is checked before the
    // model changes, so a refused fitting leaves the model as it was.
    internal static class FittingPlacement
    {
        const double AngleTolerance = 0.01;
        static readonly PartType[] Takeoffs = { PartType.TapPerpendicular, PartType.TapAdjustable, PartType.SpudPerpendicular, PartType.SpudAdjustable };

        internal static FamilyInstance Place(Document doc, RoutingPreferenceRuleGroupType group, PartType part, params Connector[] given)
        {
            Check(doc, given);
            var curve = given.Select(c => c.Owner).OfType<MEPCurve>().FirstOrDefault()
                ?? throw new InvalidOperationException("None of the connectors belongs to an MEP curve whose routing preferences choose the fitting.");
            var symbol = Choose(curve, group, new[] { part }, SizeOf(given[0]));
            var family = FamilyConnectors.Of(symbol.Family);
            var (R, map) = Orient(family, given.Select(c => -c.CoordinateSystem.BasisZ).ToList(), given.Select(c => c.Domain).ToList());

            // The fitting's centre goes where the connectors' axes meet; a connector of an element that is not a
            // curve stays where it is and the fitting meets it there.
            var fixedOne = Enumerable.Range(0, given.Length).Where(j => !(given[j].Owner is MEPCurve)).Select(j => (int?)j).FirstOrDefault();
            XYZ P = fixedOne is int f ? given[f].Origin - R.OfVector(family[map[f]].Origin)
                : Meet(given.Select(c => c.Origin), given.Select(c => c.CoordinateSystem.BasisZ))
                  - R.OfVector(Meet(map.Select(i => family[i].Origin), map.Select(i => family[i].Direction)));
            var ends = new List<(MEPCurve curve, int index, XYZ point)>();
            for (int j = 0; j < given.Length; j++)
            {
                XYZ w = P + R.OfVector(family[map[j]].Origin);
                if (given[j].Owner is MEPCurve mc) ends.Add(Trim(mc, given[j].Id, w));
                else if (w.DistanceTo(given[j].Origin) > 1e-3)
                    throw new InvalidOperationException("The fitting cannot meet the connectors of two elements that are not curves.");
            }

            for (int a = 0; a < given.Length; a++)
                for (int b = a + 1; b < given.Length; b++)
                    if (given[a].IsConnectedTo(given[b])) given[a].DisconnectFrom(given[b]);
            var fi = NewInstance(doc, symbol, P, R);
            foreach (var (mc, index, point) in ends) mc.MoveEnd(index, point);
            for (int j = 0; j < given.Length; j++) Join(given[j], fi, map[j], given[j]);
            return fi;
        }

        // A takeoff on curve for the branch that connector ends: the fitting sits on the curve's surface where the
        // branch's axis meets the curve's axis, and the curve gets a curve connector there.
        internal static FamilyInstance PlaceTakeoff(Document doc, Connector connector, MEPCurve curve)
        {
            if (curve == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("curve");
            Check(doc, new[] { connector });
            if (curve.Document != doc || curve.Id == connector.Owner.Id) throw new ArgumentException("The curve must be another element of the document.");
            if (!(curve.Curve is Line main)) throw new InvalidOperationException("The stand-in puts takeoffs on straight curves only.");
            XYZ b = connector.CoordinateSystem.BasisZ;
            if (main.Direction.CrossProduct(b).GetLength() < 1e-6) throw new InvalidOperationException("The branch runs along the curve.");
            XYZ J = Meet(new[] { main.Origin, connector.Origin }, new[] { main.Direction, b });
            double s = (J - main.Origin).DotProduct(main.Direction);
            J = main.Origin + main.Direction * s;
            if (s < GeometryTolerance.ShortCurve || s > main.Length - GeometryTolerance.ShortCurve)
                throw new InvalidOperationException("The branch does not meet the curve between its ends.");
            var symbol = Choose(curve, RoutingPreferenceRuleGroupType.Junctions, Takeoffs, SizeOf(curve.ConnectorManager.Lookup(0)));
            var family = FamilyConnectors.Of(symbol.Family);
            XYZ S = J - b * curve.HalfSizeAlong(b);
            var (R, map) = Orient(family, new List<XYZ> { -b, b }, new List<Domain> { connector.Domain, curve.CurveDomain },
                (r, m) => r.OfVector(family[m[1]].Origin).GetLength());
            XYZ P = S - R.OfVector(family[map[1]].Origin), w = P + R.OfVector(family[map[0]].Origin);
            (MEPCurve curve, int index, XYZ point)? end = null;
            if (connector.Owner is MEPCurve branch) end = Trim(branch, connector.Id, w);
            else if (w.DistanceTo(connector.Origin) > 1e-3) throw new InvalidOperationException("The takeoff cannot meet the connector.");

            var fi = NewInstance(doc, symbol, P, R);
            if (end.HasValue) end.Value.curve.MoveEnd(end.Value.index, end.Value.point);
            curve.taps.Add((s / main.Length, -b));
            Join(connector, fi, map[0], connector);
            Join(curve.ConnectorManager.Lookup(curve.taps.Count + 1), fi, map[1], connector);
            return fi;
        }

        static void Check(Document doc, Connector[] given)
        {
            if (doc == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            doc.CheckModifiable();
            if (given.Any(c => c == null)) throw new Autodesk.Revit.Exceptions.ArgumentNullException("connector");
            if (given.Any(c => c.Owner.Document != doc)) throw new ArgumentException("The connectors must belong to elements of this document.");
            if (given.Select(c => c.Owner.Id).Distinct().Count() != given.Length) throw new ArgumentException("The connectors must belong to different elements.");
            if (given.Any(c => c.ConnectorType != ConnectorType.End)) throw new ArgumentException("Fittings connect end connectors only.");
            if (given.Any(c => c.Linked().Any(o => !given.Any(g => g.Owner.Id == o.Owner.Id && g.Id == o.Id))))
                throw new InvalidOperationException("A connector is already connected to another element.");
        }

        static double SizeOf(Connector c) => c.Shape == ConnectorProfileType.Round ? 2 * c.Radius : Math.Max(c.Width, c.Height);

        // The family symbol of the first rule of the group that accepts the size and whose family has one of
        // the part types (or none).
        static FamilySymbol Choose(MEPCurve curve, RoutingPreferenceRuleGroupType group, PartType[] parts, double size)
        {
            var type = curve.Document.GetElement(curve.GetTypeId()) as MEPCurveType
                ?? throw new InvalidOperationException("The curve " + curve.Id + " has no MEP curve type.");
            return type.RoutingPreferenceManager.FindPart(group, new[] { size }, e => e is FamilySymbol s
                    && (FamilyConnectors.PartTypeOf(s.Family) == PartType.Undefined || parts.Contains(FamilyConnectors.PartTypeOf(s.Family)))) as FamilySymbol
                ?? throw new InvalidOperationException("The routing preferences of " + type.Name + " give no fitting of the group " + group + " for the size " + size + ".");
        }

        // The turn of the family that brings its connectors onto the wanted directions, and which family connector
        // takes each wanted one; among equally good turns the one that keeps the insertion point nearest (by
        // offset), then the most upright one.
        static (Transform, int[]) Orient(List<ConnectorElement> family, List<XYZ> wanted, List<Domain> domains, Func<Transform, int[], double> offset = null)
        {
            if (family.Count < wanted.Count)
                throw new InvalidOperationException("The fitting has " + family.Count + " connectors, not the " + wanted.Count + " needed.");
            Transform best = null;
            int[] bestMap = null;
            double bestError = double.MaxValue, bestOffset = double.MaxValue, bestUp = double.MinValue;
            foreach (var map in Maps(family.Count, wanted.Count))
            {
                if (Enumerable.Range(0, map.Length).Any(j => family[map[j]].Domain != domains[j])) continue;
                var R = Rotation(map.Select(i => family[i].Direction.Normalize()).ToList(), wanted);
                double error = Enumerable.Range(0, map.Length).Max(j => R.OfVector(family[map[j]].Direction.Normalize()).AngleTo(wanted[j]));
                double off = offset?.Invoke(R, map) ?? 0;
                if (error < bestError - 1e-9 || (error < bestError + 1e-9
                    && (off < bestOffset - 1e-9 || (off < bestOffset + 1e-9 && R.BasisZ.Z > bestUp + 1e-9))))
                {
                    best = R; bestMap = map; bestError = error; bestOffset = off; bestUp = R.BasisZ.Z;
                }
            }
            if (best == null || bestError > AngleTolerance)
                throw new InvalidOperationException("The fitting's connectors do not fit the directions of the connectors.");
            return (best, bestMap);
        }

        static IEnumerable<int[]> Maps(int n, int m)
        {
            if (m == 0) { yield return new int[0]; yield break; }
            foreach (var head in Maps(n, m - 1))
                for (int i = 0; i < n; i++)
                    if (!head.Contains(i)) yield return head.Concat(new[] { i }).ToArray();
        }

        // The rotation that takes d[0] to u[0] and the plane of d[0] and the most different other d into the
        // plane of the matching u's; straight fittings keep their up (Z) up.
        static Transform Rotation(List<XYZ> d, List<XYZ> u)
        {
            int k = Enumerable.Range(1, u.Count - 1).OrderByDescending(j => u[0].CrossProduct(u[j]).GetLength()).FirstOrDefault();
            bool plane = k > 0 && d[0].CrossProduct(d[k]).GetLength() > 1e-6 && u[0].CrossProduct(u[k]).GetLength() > 1e-6;
            XYZ[] fd = Frame(d[0], plane ? d[k] : Across(d[0])), fu = Frame(u[0], plane ? u[k] : Across(u[0]));
            XYZ Column(Func<XYZ, double> c) => fu[0] * c(fd[0]) + fu[1] * c(fd[1]) + fu[2] * c(fd[2]);
            return new Transform(XYZ.Zero, Column(v => v.X), Column(v => v.Y), Column(v => v.Z));
        }

        static XYZ[] Frame(XYZ a, XYZ b)
        {
            XYZ e1 = a.Normalize(), e2 = (b - e1 * b.DotProduct(e1)).Normalize();
            return new[] { e1, e2, e1.CrossProduct(e2) };
        }

        static XYZ Across(XYZ v)
        {
            XYZ a = XYZ.BasisZ - v * v.Z;
            return (a.GetLength() < 1e-6 ? XYZ.BasisX - v * v.X : a).Normalize();
        }

        // Where the lines meet: the middle of the nearest points of the two most different lines, or the
        // middle of the points when all lines are parallel.
        static XYZ Meet(IEnumerable<XYZ> points, IEnumerable<XYZ> directions)
        {
            var p = points.ToList();
            var d = directions.Select(v => v.Normalize()).ToList();
            int a = -1, b = -1;
            double most = 1e-6;
            for (int i = 0; i < d.Count; i++)
                for (int j = i + 1; j < d.Count; j++)
                    if (d[i].CrossProduct(d[j]).GetLength() > most) { most = d[i].CrossProduct(d[j]).GetLength(); a = i; b = j; }
            if (a < 0) return p.Aggregate(XYZ.Zero, (s, q) => s + q) / p.Count;
            XYZ w = p[a] - p[b];
            double B = d[a].DotProduct(d[b]), D = d[a].DotProduct(w), E = d[b].DotProduct(w), den = 1 - B * B;
            double s1 = (B * E - D) / den, t1 = (E - B * D) / den;
            return (p[a] + d[a] * s1 + p[b] + d[b] * t1) / 2;
        }

        // The curve's end at connector index moved onto its own line at the foot of point; checked, not yet done.
        static (MEPCurve, int, XYZ) Trim(MEPCurve curve, int index, XYZ point)
        {
            if (!(curve.Curve is Line line)) throw new InvalidOperationException("The stand-in trims straight curves only.");
            XYZ foot = line.Origin + line.Direction * (point - line.Origin).DotProduct(line.Direction);
            curve.EndMoved(index, foot);
            return (curve, index, foot);
        }

        static FamilyInstance NewInstance(Document doc, FamilySymbol symbol, XYZ point, Transform R)
        {
            var fi = FamilyInstance.Place(doc, symbol, point);
            if (R.BasisZ.IsAlmostEqualTo(XYZ.BasisZ, 1e-9))
            {
                double angle = Math.Atan2(R.BasisX.Y, R.BasisX.X);
                ((LocationPoint)fi.Location).Rotation = angle < 0 ? angle + 2 * Math.PI : angle;
            }
            else fi.tilt = R;
            return fi;
        }

        // Gives the fitting's connector index the size of sizeFrom (where the shapes agree) and connects it to c.
        static void Join(Connector c, FamilyInstance fi, int index, Connector sizeFrom)
        {
            var fc = fi.MEPModel.ConnectorManager.Lookup(index);
            IConnectorOwner owner = fi;
            if (fc.Shape == ConnectorProfileType.Round && sizeFrom.Shape == ConnectorProfileType.Round) owner.SetConnectorSize(index, 0, sizeFrom.Radius);
            else if (fc.Shape != ConnectorProfileType.Round && sizeFrom.Shape != ConnectorProfileType.Round)
            {
                owner.SetConnectorSize(index, 1, sizeFrom.Width);
                owner.SetConnectorSize(index, 2, sizeFrom.Height);
            }
            c.ConnectTo(fc);
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        // Two curves at an angle; the elbow comes from the Elbows rules of connector1's curve type.
        public FamilyInstance NewElbowFitting(Connector connector1, Connector connector2) =>
            FittingPlacement.Place(document, RoutingPreferenceRuleGroupType.Elbows, PartType.Elbow, connector1, connector2);

        // connector1 and connector2 are the main run, connector3 the branch.
        public FamilyInstance NewTeeFitting(Connector connector1, Connector connector2, Connector connector3) =>
            FittingPlacement.Place(document, RoutingPreferenceRuleGroupType.Junctions, PartType.Tee, connector1, connector2, connector3);

        public FamilyInstance NewCrossFitting(Connector connector1, Connector connector2, Connector connector3, Connector connector4) =>
            FittingPlacement.Place(document, RoutingPreferenceRuleGroupType.Crosses, PartType.Cross, connector1, connector2, connector3, connector4);

        public FamilyInstance NewTransitionFitting(Connector connector1, Connector connector2) =>
            FittingPlacement.Place(document, RoutingPreferenceRuleGroupType.Transitions, PartType.Transition, connector1, connector2);

        public FamilyInstance NewUnionFitting(Connector connector1, Connector connector2) =>
            FittingPlacement.Place(document, RoutingPreferenceRuleGroupType.Unions, PartType.Union, connector1, connector2);

        public FamilyInstance NewTakeoffFitting(Connector connector, MEPCurve curve) =>
            FittingPlacement.PlaceTakeoff(document, connector, curve);
    }
}
