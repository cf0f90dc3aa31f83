// Stand-in for the Revit API (Creation.Document.NewFamilyInstance, FamilyHostingBehavior, Family's hosting
// behavior; FamilyInstance's Host, HostFace, sub components and structural material): instances placed at a
// point, on a level, in a host, on a host's face, along a curve or in a view.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public enum FamilyHostingBehavior { None = 0, Wall, Floor, Ceiling, Roof, Face, Other }

    public partial class Family
    {
        // From the family document: <FamilyManager hosting="Wall">, None when not given.
        public FamilyHostingBehavior GetFamilyHostingBehavior() =>
            (FamilyHostingBehavior)Enum.Parse(typeof(FamilyHostingBehavior), (string)content?.Element("FamilyManager")?.Attribute("hosting") ?? "None");
    }

    // A face-hosted instance keeps the face's frame in tilt (its X along the reference direction, its Z the face
    // normal) and the face's stable representation; a curve-based one has its frame at the curve's start.
    public partial class FamilyInstance
    {
        internal ElementId hostId = ElementId.InvalidElementId, superId = ElementId.InvalidElementId, viewId = ElementId.InvalidElementId;
        internal string hostFace;

        public Element Host => Document?.GetElement(hostId);

        public Reference HostFace
        {
            get
            {
                try { return hostFace == null ? null : Reference.ParseFromStableRepresentation(Document, hostFace); }
                catch (Autodesk.Revit.Exceptions.ArgumentException) { return null; }
            }
        }

        // The Structural Material parameter of the instance, else of its type.
        public ElementId StructuralMaterialId =>
            (LookupParameter("Structural Material") ?? Symbol?.LookupParameter("Structural Material"))?.AsElementId() ?? ElementId.InvalidElementId;

        // The shared nested instances whose super component this instance is.
        public ICollection<ElementId> GetSubComponents() =>
            Document.elements.Values.OfType<FamilyInstance>().Where(f => f.superId == Id).Select(f => f.Id).ToList();

        internal Transform CurveFrame(Curve curve)
        {
            XYZ x = curve.ComputeDerivatives(0, true).BasisX.Normalize(), y = (tilt?.BasisZ ?? XYZ.BasisZ).CrossProduct(x);
            if (y.IsZeroLength()) y = XYZ.BasisY;
            y = y.Normalize();
            return new Transform(curve.GetEndPoint(0), x, y, x.CrossProduct(y));
        }

        internal override bool DependsOn(ElementId id) => hostId == id || superId == id;

        internal override void TransformBy(Transform transform)
        {
            if (tilt == null || !(Location is LocationPoint lp)) { base.TransformBy(transform); return; }
            var turn = new Transform(transform) { Origin = XYZ.Zero };
            var rz = Transform.CreateRotation(XYZ.BasisZ, lp.Rotation);
            lp.Point = transform.OfPoint(lp.Point);
            tilt = rz.Inverse * turn * rz * tilt;
        }

        internal override void MapIds(Func<ElementId, ElementId> map)
        {
            base.MapIds(map);
            hostId = map(hostId); superId = map(superId); viewId = map(viewId);
            if (hostFace == null) return;
            var parts = hostFace.Split(':');
            parts[0] = map(new ElementId(int.Parse(parts[0]))).IntegerValue.ToString();
            if (parts.Length > 3 && parts[2] == "INSTANCE") parts[3] = map(new ElementId(int.Parse(parts[3]))).IntegerValue.ToString();
            hostFace = hostId == ElementId.InvalidElementId ? null : string.Join(":", parts);
        }

        internal override void SaveModel(XElement x)
        {
            base.SaveModel(x);
            if (hostId != ElementId.InvalidElementId) x.SetAttributeValue("host", hostId.IntegerValue);
            if (hostFace != null) x.SetAttributeValue("hostFace", hostFace);
            if (superId != ElementId.InvalidElementId) x.SetAttributeValue("super", superId.IntegerValue);
            if (viewId != ElementId.InvalidElementId) x.SetAttributeValue("view", viewId.IntegerValue);
            if (handFlipped || facingFlipped) { x.SetAttributeValue("handFlipped", handFlipped); x.SetAttributeValue("facingFlipped", facingFlipped); }
        }

        internal override void LoadModel(XElement x)
        {
            base.LoadModel(x);
            hostId = new ElementId((int?)x.Attribute("host") ?? -1);
            hostFace = (string)x.Attribute("hostFace");
            superId = new ElementId((int?)x.Attribute("super") ?? -1);
            viewId = new ElementId((int?)x.Attribute("view") ?? -1);
            handFlipped = (bool?)x.Attribute("handFlipped") ?? false; facingFlipped = (bool?)x.Attribute("facingFlipped") ?? false;
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;
    using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
    using ArgumentNullException = Autodesk.Revit.Exceptions.ArgumentNullException;

    // A family that needs a host (wall, floor, ceiling, roof or face hosting) must get one of that kind; a family
    // without hosting ignores a host that is not a level. A level given as host is the instance's level.
    public partial class Document
    {
        /// <summary>
        /// In this overload and in every other one here that takes a StructuralType, the argument
        /// is ignored, so the instance gets no structural usage from it; Revit uses the value to
        /// make the instance a structural beam, brace, column or footing, or a non-structural
        /// element.
        /// </summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) =>
            AtPoint(location, symbol, null, null, null);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            AtPoint(location, symbol, null, level ?? throw new ArgumentNullException("level"), null);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType) =>
            AtPoint(location, symbol, host ?? throw new ArgumentNullException("host"), null, null);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType) =>
            AtPoint(location, symbol, host ?? throw new ArgumentNullException("host"), level ?? throw new ArgumentNullException("level"), null);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, StructuralType structuralType) =>
            AtPoint(location, symbol, host ?? throw new ArgumentNullException("host"), null, referenceDirection ?? throw new ArgumentNullException("referenceDirection"));

        // Along the curve (a beam, a brace, a line-based family); the level is its reference level.
        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            if (curve == null || !curve.IsBound) throw new ArgumentException("The curve must be bound.");
            var fi = Unhosted(curve.GetEndPoint(0), symbol, null);
            fi.Location = new LocationCurve(curve.Clone());
            if (level != null)
            {
                fi.LevelId = level.Id;
                fi.AddBuiltIn(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, "Reference Level", StorageType.ElementId, level.Id);
            }
            return fi;
        }

        // View-specific instances (detail and annotation families) belong to the view.
        public FamilyInstance NewFamilyInstance(XYZ origin, FamilySymbol symbol, View specView)
        {
            var fi = Start(origin, symbol);
            fi.viewId = (specView ?? throw new ArgumentNullException("specView")).Id;
            return fi;
        }

        public FamilyInstance NewFamilyInstance(Line line, FamilySymbol symbol, View specView)
        {
            if (line == null || !line.IsBound) throw new ArgumentException("The line must be bound.");
            var fi = NewFamilyInstance(line.GetEndPoint(0), symbol, specView);
            fi.Location = new LocationCurve(line.Clone());
            return fi;
        }

        public FamilyInstance NewFamilyInstance(Face face, XYZ location, XYZ referenceDirection, FamilySymbol symbol) =>
            OnFace(face ?? throw new ArgumentNullException("face"), face.Reference, location, referenceDirection, symbol);

        public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol) =>
            OnFace(FaceOf(reference), reference, location, referenceDirection, symbol);

        // A line-based family on the face: the line is projected onto the face and runs along it.
        public FamilyInstance NewFamilyInstance(Face face, Line position, FamilySymbol symbol) =>
            AlongFace(face ?? throw new ArgumentNullException("face"), face.Reference, position, symbol);

        public FamilyInstance NewFamilyInstance(Reference reference, Line position, FamilySymbol symbol) =>
            AlongFace(FaceOf(reference), reference, position, symbol);

        // The instance with its family's instance parameters, made in the current phase.
        FamilyInstance Start(XYZ point, FamilySymbol symbol)
        {
            if (point == null) throw new ArgumentNullException("location");
            if (symbol == null) throw new ArgumentNullException("symbol");
            if (symbol.Document != document) throw new ArgumentException("The symbol is not in this document.");
            if (!symbol.IsActive) throw new ArgumentException("The symbol is not active.");
            var fi = FamilyInstance.Place(document, symbol, point);
            if (document.CurrentPhaseId != ElementId.InvalidElementId) fi.CreatedPhaseId = document.CurrentPhaseId;
            return fi;
        }

        static FamilyHostingBehavior Hosting(FamilySymbol symbol) => symbol?.Family?.GetFamilyHostingBehavior() ?? FamilyHostingBehavior.None;

        FamilyInstance Unhosted(XYZ point, FamilySymbol symbol, Level level)
        {
            var hosting = Hosting(symbol);
            if (hosting != FamilyHostingBehavior.None && hosting != FamilyHostingBehavior.Other)
                throw new ArgumentException("The family needs a host (" + hosting + ").");
            var fi = Start(point, symbol);
            if (level != null)
            {
                fi.LevelId = level.Id;
                fi.AddBuiltIn(BuiltInParameter.FAMILY_LEVEL_PARAM, "Level", StorageType.ElementId, level.Id);
                fi.AddBuiltIn(BuiltInParameter.INSTANCE_ELEVATION_PARAM, "Elevation", StorageType.Double, point.Z - level.Elevation);
            }
            return fi;
        }

        // A wall-hosted instance sits on the wall's location line below or above the point and faces the wall's
        // exterior; on a floor or roof it sits on the top face under the point, on a ceiling on the bottom face.
        // A face-based family goes on the nearest such face of the host (of any host, its nearest face).
        FamilyInstance AtPoint(XYZ point, FamilySymbol symbol, Element host, Level level, XYZ direction)
        {
            if (host is Level hostLevel) { level = level ?? hostLevel; host = null; }
            var hosting = Hosting(symbol);
            if (host == null || hosting == FamilyHostingBehavior.None || hosting == FamilyHostingBehavior.Other)
            {
                var free = Unhosted(point, symbol, level);
                if (direction != null) Turn(free, direction);
                return free;
            }
            if (host.Document != document) throw new ArgumentException("The host is not in this document.");
            if (hosting == FamilyHostingBehavior.Face)
            {
                var faces = (host.get_Geometry(new Options { ComputeReferences = true })?.Solids() ?? Enumerable.Empty<Solid>()).SelectMany(s => s.faces)
                    .Where(f => f.reference != null && (host is Ceiling ? HostObjectUtils.Normal(f).Z < -GeometryTolerance.Angle
                        : host is Floor || host is RoofBase ? HostObjectUtils.Normal(f).Z > GeometryTolerance.Angle : true));
                var near = faces.Select(f => (face: f, hit: f.Project(point))).Where(h => h.hit != null).OrderBy(h => h.hit.Distance).FirstOrDefault();
                if (near.face == null) throw new ArgumentException("The host has no face at the location.");
                return OnFace(near.face, near.face.reference, point, direction ?? XYZ.Zero, symbol);
            }
            bool fits = hosting == FamilyHostingBehavior.Wall ? host is Wall : hosting == FamilyHostingBehavior.Floor ? host is Floor
                : hosting == FamilyHostingBehavior.Ceiling ? host is Ceiling : host is RoofBase;
            if (!fits) throw new ArgumentException("The family is hosted by a " + hosting + ", not by a " + host.GetType().Name + ".");
            FamilyInstance fi;
            if (host is Wall wall && (wall.Location as LocationCurve)?.Curve is Curve line)
            {
                var hit = line.Project(new XYZ(point.X, point.Y, line.GetEndPoint(0).Z));
                fi = Start(new XYZ(hit.XYZPoint.X, hit.XYZPoint.Y, point.Z), symbol);
                XYZ o = wall.Orientation;
                ((LocationPoint)fi.Location).Rotation = Math.Atan2(-o.X, o.Y);
            }
            else
            {
                var refs = host is Ceiling ? HostObjectUtils.GetBottomFaces((HostObject)host) : HostObjectUtils.GetTopFaces((HostObject)host);
                var onFace = refs.Select(r => (host.GetGeometryObjectFromReference(r) as Face)?.Project(point)).Where(r => r != null).OrderBy(r => r.Distance).FirstOrDefault();
                fi = Start(onFace?.XYZPoint ?? point, symbol);
                if (direction != null) Turn(fi, direction);
            }
            fi.hostId = host.Id;
            fi.LevelId = level?.Id ?? host.LevelId;
            if (level != null) fi.AddBuiltIn(BuiltInParameter.FAMILY_LEVEL_PARAM, "Level", StorageType.ElementId, level.Id);
            return fi;
        }

        // The direction, in plan, becomes the instance's hand (X) direction.
        static void Turn(FamilyInstance fi, XYZ direction)
        {
            if (Math.Abs(direction.X) + Math.Abs(direction.Y) > GeometryTolerance.Default)
                ((LocationPoint)fi.Location).Rotation = Math.Atan2(direction.Y, direction.X);
        }

        Face FaceOf(Reference reference)
        {
            if (reference == null) throw new ArgumentNullException("reference");
            return document.GetElement(reference)?.GetGeometryObjectFromReference(reference) as Face
                ?? throw new ArgumentException("The reference is not a face of an element of this document.");
        }

        // The frame on the face at the point: Z the face normal, X the reference direction laid into the face (with
        // no direction, the face's own X).
        static Transform FaceFrame(Face face, UV uv, XYZ referenceDirection)
        {
            XYZ n = face.ComputeNormal(uv), x = referenceDirection - n * referenceDirection.DotProduct(n);
            if (x.IsZeroLength())
            {
                if (!referenceDirection.IsZeroLength()) throw new ArgumentException("The reference direction is perpendicular to the face.");
                x = face is PlanarFace p ? p.XVector : XYZ.BasisX - n * n.X;
                if (x.IsZeroLength()) x = XYZ.BasisY - n * n.Y;
            }
            x = x.Normalize();
            return new Transform(XYZ.Zero, x, n.CrossProduct(x), n);
        }

        FamilyInstance OnFace(Face face, Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            if (location == null) throw new ArgumentNullException("location");
            if (referenceDirection == null) throw new ArgumentNullException("referenceDirection");
            if (reference == null) throw new ArgumentException("The face has no reference: get it from geometry computed with references.");
            var hosting = Hosting(symbol);
            if (hosting != FamilyHostingBehavior.None && hosting != FamilyHostingBehavior.Face && hosting != FamilyHostingBehavior.Other)
                throw new ArgumentException("The family is hosted by a " + hosting + " and cannot be placed on a face.");
            var hit = face.Project(location) ?? throw new ArgumentException("The location does not lie over the face.");
            var fi = Start(hit.XYZPoint, symbol);
            fi.tilt = FaceFrame(face, hit.UVPoint, referenceDirection);
            return HostedOn(fi, reference);
        }

        FamilyInstance AlongFace(Face face, Reference reference, Line position, FamilySymbol symbol)
        {
            if (position == null || !position.IsBound) throw new ArgumentException("The line must be bound.");
            if (reference == null) throw new ArgumentException("The face has no reference: get it from geometry computed with references.");
            IntersectionResult p0 = face.Project(position.GetEndPoint(0)), p1 = face.Project(position.GetEndPoint(1));
            if (p0 == null || p1 == null) throw new ArgumentException("The line does not lie over the face.");
            var fi = Start(p0.XYZPoint, symbol);
            fi.tilt = FaceFrame(face, p0.UVPoint, p1.XYZPoint - p0.XYZPoint);
            fi.Location = new LocationCurve(Line.CreateBound(p0.XYZPoint, p1.XYZPoint));
            return HostedOn(fi, reference);
        }

        FamilyInstance HostedOn(FamilyInstance fi, Reference reference)
        {
            fi.hostId = reference.ElementId;
            fi.hostFace = reference.ConvertToStableRepresentation(document);
            fi.LevelId = document.GetElement(reference.ElementId)?.LevelId ?? ElementId.InvalidElementId;
            fi.AddBuiltIn(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, "Offset", StorageType.Double, 0.0);
            return fi;
        }
    }
}
