/*
 * Collects faces from Revit element geometry and answers geometric questions about them: whether a
 * face points up or down, which planar faces face a given direction, which is biggest, how faces
 * order along a direction, and what points, edges, lines or curve loops lie on their boundaries.
 * The GetFacesAll overloads walk each element's top-level solids and the solids inside its
 * geometry instances. Some variants also return the instance transform, so that later filters can
 * move a search vector into the faces' own coordinates with the inverse transform instead of
 * moving every normal. Direction filters compare normals from GetNormal, and their results are
 * then sorted by area or by projected distance along a line. No mutable state is shared, and most
 * methods catch exceptions and return null, false or an empty or partial list, so callers must
 * check what they get back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using GalleTor.Utilities;

namespace GalleTor.Geometry
{
    /// <summary>
    /// Holds only static helpers and one constant, so it keeps no state between calls and needs no
    /// instance.
    /// </summary>
    public class FaceUtils
    {
        /// <summary>
        /// Threshold on the ratio Z² / (X² + Y²) of a normal. A ratio above 0.3 means the vertical
        /// part exceeds about 0.548 times the horizontal part, that is, the normal rises more than
        /// roughly 28.7 degrees from the horizontal plane. Faces whose normals lean closer to
        /// horizontal than that count as neither top nor bottom.
        /// </summary>
        private const double _minimumSlope = 0.3;
        /// <summary>
        /// Two faces match when their references convert to the same stable representation string
        /// in doc. A null face yields false, and so does any exception, for example from a face
        /// whose Reference is null. False therefore means either different or not comparable.
        /// </summary>
        public static bool AreEqualByStableRepresentation(Document doc, Face f1, Face f2)
        {
            try
            {
                if (f1 != null && f2 != null && f1.Reference.ConvertToStableRepresentation(doc) == f2.Reference.ConvertToStableRepresentation(doc))
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Decides whether a face is a top face relative to a custom up direction. The normal is
        /// sampled at the centre of the face's UV bounding box and optionally brought into another
        /// frame by transform. It is then handed to the rotating PointsUpwards overload, which
        /// turns basis onto upBasis before the slope test.
        /// </summary>
        public static bool IsTopFace(Face f, XYZ basis, XYZ upBasis, XYZ planebasis, Transform transform = null)
        {

            BoundingBoxUV bb = f.GetBoundingBox();
            UV min = bb.Min;
            UV max = bb.Max;
            // Midpoint of the UV box: for Min (0, 0) and Max (4, 2) this gives (2, 1). For curved
            // faces the normal there stands for the whole face, and for a non-rectangular face
            // this parameter may fall outside the trimmed region.
            UV midpoint = min + 0.5 * (max - min);
            XYZ normal = f.ComputeNormal(midpoint);

            // OfVector applies the transform without its translation, so the normal changes frame
            // without being shifted.
            if (transform != null) normal = transform.OfVector(normal);


            return PointsUpwards(normal, basis, upBasis, planebasis, transform);
        }
        /// <summary>
        /// Bottom-face test relative to basis. The normal at the UV box centre goes to
        /// PointsDownwards(v, basis), which always rotates about the global Y axis and always tests
        /// against global Z.
        /// </summary>
        public static bool IsBottomFace(Face f, XYZ basis)
        {

            BoundingBoxUV bb = f.GetBoundingBox();
            UV min = bb.Min;
            UV max = bb.Max;
            UV midpoint = min + 0.5 * (max - min);
            XYZ normal = f.ComputeNormal(midpoint);

            return PointsDownwards(normal, basis);
        }

        /// <summary>
        /// Planar-only variant. Non-planar faces are rejected outright, and the normal comes from
        /// GetNormal rather than from ComputeNormal at the box centre.
        /// </summary>
        private static bool IsTopPlanarFace(Face f)
        {

            return f is PlanarFace && PointsUpwards(GetNormal(f as PlanarFace));


        }

        /// <summary>
        /// Top-face test against global Z with no rotation. The normal at the UV box centre must
        /// have positive Z and pass the slope ratio in PointsUpwards(XYZ).
        /// </summary>
        public static bool IsTopFace(Face f)
        {

            BoundingBoxUV bb = f.GetBoundingBox();
            UV min = bb.Min;
            UV max = bb.Max;
            UV midpoint = min + 0.5 * (max - min);
            XYZ normal = f.ComputeNormal(midpoint);

            return PointsUpwards(normal);
        }
        /// <summary>
        /// Mirror of IsTopFace(Face). It samples the same point, but the normal must have negative
        /// Z and pass the same slope ratio.
        /// </summary>
        public static bool IsBottomFace(Face f)
        {

            BoundingBoxUV bb = f.GetBoundingBox();
            UV min = bb.Min;
            UV max = bb.Max;
            UV midpoint = min + 0.5 * (max - min);
            XYZ normal = f.ComputeNormal(midpoint);

            return PointsDownwards(normal);
        }

        /// <summary>
        /// Upward test on a bare vector: Z must be positive and Z² / (X² + Y²) must exceed
        /// _minimumSlope. The length of the vector does not matter because both sides of the ratio
        /// scale alike.
        /// </summary>
        public static bool PointsUpwards(XYZ v)
        {
            double xySquared = (v.X * v.X) + (v.Y * v.Y);
            double zSquared = (v.Z * v.Z);
            // Worked cases. (1, 0, 1) gives 1 / 1 = 1 > 0.3, so true. (0.9, 0, 0.436) gives about
            // 0.19 / 0.81 = 0.235, so false. (0, 0, 1) divides by zero, and in double arithmetic 1
            // / 0 is positive infinity, which passes. The zero vector fails on 0 < Z, and the &&
            // stops the 0 / 0 ratio from being evaluated.
            return (0 < v.Z) && (_minimumSlope < (zSquared / xySquared));
        }
        /// <summary>
        /// Up test relative to an arbitrary direction: the vector is rotated so that basis lands on
        /// upBasis, then the global-Z test runs. Example with basis (1, 0, 0), upBasis null (hence
        /// Z) and planebasis (0, 1, 0): the angle is pi/2. The inverse rotation then turns a normal
        /// of (1, 0, 0) into (0, 0, 1), which counts as upward.
        /// </summary>
        public static bool PointsUpwards(XYZ v, XYZ basis, XYZ upBasis, XYZ planebasis, Transform transform = null)
        {
            if (upBasis == null)
            {
                upBasis = XYZ.BasisZ;
            }
            // AngleOnPlaneTo gives the counterclockwise angle from upBasis to basis around
            // planebasis, in the range 0 to 2 pi. Only the parts of the vectors in the plane with
            // that normal affect it.
            double angle = upBasis.AngleOnPlaneTo(basis, planebasis);

            Transform t = Transform.CreateRotationAtPoint(planebasis, angle, XYZ.Zero);

            // The rotation carries upBasis toward basis, so its inverse carries basis back onto
            // upBasis. Using the forward transform here would turn the vector further away
            // instead.
            XYZ rotNormal = t.Inverse.OfVector(v);

            return PointsUpwards(rotNormal);
        }
        /// <summary>
        /// Downward test relative to basis in a fixed frame. The angle is measured from global Z to
        /// basis around global Y, and the inverse rotation maps basis onto Z. A normal equal to the
        /// negated basis therefore ends up pointing down. Components of basis along Y do not affect
        /// the angle.
        /// </summary>
        public static bool PointsDownwards(XYZ v, XYZ basis)
        {

            double angle = XYZ.BasisZ.AngleOnPlaneTo(basis, XYZ.BasisY);

            Transform t = Transform.CreateRotationAtPoint(XYZ.BasisY, angle, XYZ.Zero);

            XYZ rotNormal = t.Inverse.OfVector(v);

            return PointsDownwards(rotNormal);
        }

        /// <summary>
        /// Downward counterpart of PointsUpwards(XYZ): Z must be negative and the same slope ratio
        /// must exceed _minimumSlope.
        /// </summary>
        private static bool PointsDownwards(XYZ v)
        {
            double xySquared = (v.X * v.X) + (v.Y * v.Y);
            double zSquared = (v.Z * v.Z);
            // For (0, 0, -1) the ratio is infinity and the result is true. For (1, 0, -0.5) it is
            // 0.25 / 1 = 0.25, so that face is too steep to count as a bottom.
            return (0 > v.Z) && (_minimumSlope < (zSquared / xySquared));
        }

        /// <summary>
        /// Compares faces by boundary geometry. Both faces need non-null loop arrays of the same
        /// size and a non-empty first array. Then only loop 0 is compared, edge by edge at matching
        /// indices with CurveUtils.IsCurvesEqual. The other loops count only through the size
        /// check, so the result depends on both faces listing loop 0 from the same start edge in
        /// the same order.
        /// </summary>
        public static bool IsFacesEqual(Face face, Face f)
        {
            if ((face.EdgeLoops != null && f.EdgeLoops != null) && face.EdgeLoops.Size == f.EdgeLoops.Size && !face.EdgeLoops.IsEmpty)
            {
                Autodesk.Revit.DB.EdgeArray edges = face.EdgeLoops[0];
                Autodesk.Revit.DB.EdgeArray edgesF = f.EdgeLoops[0];

                for (int i = 0; i < edges.Size; i++)
                {
                    if (!CurveUtils.IsCurvesEqual(edges[i].AsCurve(), edgesF[i].AsCurve()))
                    {
                        return false;
                    }
                }
                return true;

            }

            return false;
        }
        /// <summary>
        /// Faces of one element at fine detail, collected by the GeometryElement overload from
        /// top-level solids and from the solids inside geometry instances.
        /// </summary>
        public static List<Face> GetFacesAll(Element oElement)
        {
            return GetFacesAll(GeometryObjectUtils.GetGeometryElement(oElement, null, true, false, ViewDetailLevel.Fine));
        }

        /// <summary>
        /// Concatenates per-element face lists in input order. An empty sequence yields an empty
        /// list, and each element's faces follow the GeometryElement overload's rules.
        /// </summary>
        public static List<Face> GetFacesAll(IEnumerable<Element> elements)
        {
            List<Face> outfaces = new List<Face>();
            foreach (var oElement in elements)
            {
                outfaces.AddRange(GetFacesAll(GeometryObjectUtils.GetGeometryElement(oElement, null, true, false, ViewDetailLevel.Fine)));
            }

            return outfaces;

        }

        /// <summary>
        /// Faces of a family instance's original geometry, that is, its geometry before joins, cuts
        /// and similar modifications, moved into model coordinates with the instance transform. Any
        /// exception, a null transform or a null geometry gives null rather than an empty list.
        /// </summary>
        public static List<Face> GetFacesAllOriginal(FamilyInstance element)
        {
            try
            {
                var transform = element.GetTransform();

                if (transform != null)
                {
                    Options op = new Options();
                    op.DetailLevel = ViewDetailLevel.Fine;
                    // References are not computed here. Faces from this method therefore get false
                    // from AreEqualByStableRepresentation.
                    op.ComputeReferences = false;
                    var originalWallGeom = element.GetOriginalGeometry(op);
                    // Original geometry is in the family's own coordinates. GetTransformed applies
                    // the instance transform so that the faces sit where the instance is placed.
                    originalWallGeom = originalWallGeom.GetTransformed(transform);
                    if (originalWallGeom != null)
                    {
                        return GetFacesAll(originalWallGeom);
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Collects faces from a geometry element. A Solid contributes its own faces, and a
        /// GeometryInstance contributes the faces of the solids inside the geometry its helper
        /// returns. Only one level of instances is opened, and other object kinds are skipped. A
        /// null geometry gives an empty list, and solids of negative volume are kept.
        /// </summary>
        public static List<Face> GetFacesAll(GeometryElement oGeometry)
        {
            List<Face> oFaceList = new List<Face>();

            if (oGeometry != null)
            {
                //process Element geometry
                foreach (GeometryObject oGO in oGeometry)
                {

                    if (oGO != null)
                    {
                        if (oGO is Solid)
                        {
                            Solid oGSO = oGO as Solid;

                            if (oGSO != null)
                            {

                                //process solid
                                if (oGSO.Faces != null)
                                {
                                    FaceArrayIterator oSolidIterator = oGSO.Faces.ForwardIterator();
                                    while (oSolidIterator.MoveNext())
                                    {
                                        if (oSolidIterator.Current != null && oSolidIterator.Current is Face)
                                        {
                                            Face oFace = oSolidIterator.Current as Face;

                                            if (oFace != null)
                                            {
                                                oFaceList.Add(oFace);
                                            }
                                        }
                                    }
                                }


                            }
                        }
                    }


                    if (oGO != null)
                    {
                        if (oGO is GeometryInstance)
                        {

                            // The helper called here takes no transform argument. Faces from
                            // instances are stored as returned, with nothing kept about their
                            // placement, unlike the overloads that use the symbol-geometry helper.
                            var oGIO = GeometryObjectUtils.GetInstanceGeometryElementFromGeometryInstance(oGO);
                            if (oGIO != null)
                            {
                                foreach (GeometryObject o in oGIO)
                                {
                                    if (o != null)
                                    {
                                        if (o is Solid)
                                        {
                                            Solid oSo = o as Solid;

                                            if (oSo != null)
                                            {

                                                //process solid
                                                if (oSo.Faces != null)
                                                {
                                                    FaceArrayIterator oSolidIterator = oSo.Faces.ForwardIterator();
                                                    while (oSolidIterator.MoveNext())
                                                    {
                                                        if (oSolidIterator.Current != null && oSolidIterator.Current is Face)
                                                        {
                                                            Face oFace = oSolidIterator.Current as Face;

                                                            if (oFace != null)
                                                            {
                                                                oFaceList.Add(oFace);
                                                            }
                                                        }
                                                    }
                                                }


                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

            }


            return oFaceList;
        }



        /// <summary>
        /// Like the GeometryElement overload, but it reads the symbol geometry of instances and
        /// reports a transform through t. Top-level solids never change t, so t stays null when the
        /// element has no instance faces. Each face from an instance overwrites t, so with several
        /// instances t belongs to the last one that contributed a face, and the caller gets one
        /// transform for the whole list.
        /// </summary>
        public static List<Face> GetFacesAll(Element oElement, out Transform t, bool discardSolidsWithMinusVolume = false)
        {
            t = null;
            List<Face> oFaceList = new List<Face>();

            GeometryElement oGeometry = GeometryObjectUtils.GetGeometryElement(oElement, null, true, false, ViewDetailLevel.Fine);
            if (oGeometry != null)
            {
                //process Element geometry
                foreach (GeometryObject oGO in oGeometry)
                {
                    if (oGO is Solid)
                    {
                        var oGSO = (Solid)oGO;

                        if (oGSO != null)
                        {
                            // With discardSolidsWithMinusVolume set, solids reporting a negative
                            // volume are skipped. Zero-volume solids still pass.
                            if (discardSolidsWithMinusVolume && oGSO.Volume < 0) continue;

                            //process solid
                            if (oGSO.Faces != null)
                            {
                                FaceArrayIterator oSolidIterator = oGSO.Faces.ForwardIterator();
                                while (oSolidIterator.MoveNext())
                                {
                                    if (oSolidIterator.Current != null && oSolidIterator.Current is Face)
                                    {
                                        Face oFace = (Face)oSolidIterator.Current;

                                        oFaceList.Add(oFace);
                                    }
                                }
                            }


                        }
                    }


                    if (oGO is GeometryInstance)
                    {
                        Transform transform = null;

                        // The symbol-geometry helper fills transform through ref. That transform
                        // is the one callers later invert to compare directions against these
                        // faces.
                        var oGIO = GeometryObjectUtils.GetSymbolGeometryElementFromGeometryInstance(oGO, ref transform);
                        if (oGIO != null)
                        {
                            foreach (GeometryObject o in oGIO)
                            {
                                if (o != null)
                                {
                                    if (o is Solid)
                                    {
                                        var oSo = (Solid)o;

                                        if (oSo != null)
                                        {
                                            if (discardSolidsWithMinusVolume && oSo.Volume < 0) continue;

                                            //process solid
                                            if (oSo.Faces != null)
                                            {
                                                FaceArrayIterator oSolidIterator = oSo.Faces.ForwardIterator();
                                                while (oSolidIterator.MoveNext())
                                                {
                                                    if (oSolidIterator.Current != null && oSolidIterator.Current is Face)
                                                    {
                                                        Face oFace = (Face)oSolidIterator.Current;
                                                        oFaceList.Add(oFace);
                                                        // Set inside the face loop, so an instance whose
                                                        // solids have no faces leaves t unchanged.
                                                        t = transform;
                                                    }
                                                }
                                            }


                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }

            return oFaceList;
        }

        /// <summary>
        /// Returns the largest planar face by area among faces whose normal equals direction, once
        /// direction is brought into each face's frame. An empty match makes First throw, which is
        /// caught, so null is returned.
        /// </summary>
        public static FaceAndTransfom GetBiggestFaceAndTransformByDirection(Element element, XYZ direction)
        {
            FaceAndTransfom retVal = null;

            try
            {

                var toFilter = GetBiggestFacesAndTransformByDirection(element, direction);

                toFilter = toFilter.OrderByDescending(x => x.Face.Area).ToList();

                retVal = toFilter.First();
            }
            catch
            {

            }

            return retVal;
        }

        /// <summary>
        /// Returns every matching face that lies in the same plane as the largest matching face, so
        /// coplanar pieces of one surface are gathered together.
        /// </summary>
        public static List<FaceAndTransfom> GetBiggestFacesOnBiggestFacePlaneAndTransformByDirection(Element element, XYZ direction)
        {
            List<FaceAndTransfom> retVal = new List<FaceAndTransfom>();

            try
            {
                var toFilter = GetBiggestFacesAndTransformByDirection(element, direction);

                toFilter = toFilter.OrderByDescending(x => x.Face.Area).ToList();

                // With zero or one candidate no plane comparison is needed, and the sorted list is
                // returned as it is, possibly empty.
                if (toFilter.Count > 1)
                {
                    FaceAndTransfom biggest = toFilter.FirstOrDefault();

                    // The plane comes from the biggest face's normal and origin, and each
                    // candidate is kept when its origin lies on that plane, which includes the
                    // biggest face itself. Normals and origins are used as stored in each face,
                    // without applying its T. Any exception leaves the initial empty list.
                    retVal = toFilter.FindAll(x => PlaneUtils.PointLiesOnThePlane(GetNormal(biggest.Face), (biggest.Face as PlanarFace).Origin, (x.Face as PlanarFace).Origin));
                }
                else
                {
                    return toFilter;
                }

            }
            catch
            {

            }

            return retVal;
        }

        /// <summary>
        /// Gathers faces with references at fine detail, dropping negative-volume solids. It then
        /// keeps the planar faces whose normal matches direction in each face's own frame. A
        /// failure anywhere gives an empty list.
        /// </summary>
        public static List<FaceAndTransfom> GetBiggestFacesAndTransformByDirection(Element element, XYZ direction)
        {
            List<FaceAndTransfom> retVal = new List<FaceAndTransfom>();

            try
            {

                Options op = new Options();
                op.ComputeReferences = true;
                op.DetailLevel = ViewDetailLevel.Fine;
                var faces = GetFacesAll(element, op, true);

                // Top-level solid faces carry a null T. Replacing it with Identity is required
                // because the direction filter calls T.Inverse on every entry, and a single null
                // would throw and empty the whole result.
                faces.ForEach(x => { if (x.T == null) x.T = Transform.Identity; });

                retVal = FindPlannarFacesByDirection(direction, faces);
            }
            catch
            {

            }

            return retVal;
        }




        /// <summary>
        /// Faces as seen in the given view, with references computed so that they can be compared
        /// through AreEqualByStableRepresentation. Negative-volume solids are dropped.
        /// </summary>
        public static List<FaceAndTransfom> GetFacesAll(Element oElement, View v)
        {
            Options op = new Options();
            op.View = v;
            op.ComputeReferences = true;


            return GetFacesAll(oElement, op, true);
        }

        /// <summary>
        /// Pairs each face with the transform that places it: null for faces of top-level solids,
        /// and the symbol transform for faces inside geometry instances. Unlike the out-parameter
        /// overload, each face keeps its own transform, so faces from several instances stay usable
        /// together. opt is passed through to the geometry helper.
        /// </summary>
        public static List<FaceAndTransfom> GetFacesAll(Element oElement, Options opt, bool discardSolidsWithMinusVolume = true)
        {

            List<FaceAndTransfom> faces = new List<FaceAndTransfom>();

            GeometryElement oGeometry = GeometryObjectUtils.GetGeometryElement(oElement, opt, true, false, ViewDetailLevel.Fine);
            if (oGeometry != null)
            {
                //process Element geometry
                foreach (GeometryObject oGO in oGeometry)
                {
                    if (oGO is Solid)
                    {
                        var oGSO = (Solid)oGO;

                        if (oGSO != null)
                        {
                            if (discardSolidsWithMinusVolume && oGSO.Volume < 0) continue;

                            //process solid
                            if (oGSO.Faces != null)
                            {
                                FaceArrayIterator oSolidIterator = oGSO.Faces.ForwardIterator();
                                while (oSolidIterator.MoveNext())
                                {
                                    if (oSolidIterator.Current != null && oSolidIterator.Current is Face)
                                    {
                                        var oFace = (Face)oSolidIterator.Current;

                                        // A null transform marks a face from a top-level solid.
                                        // Callers that use T must replace it first, as
                                        // GetBiggestFacesAndTransformByDirection does.
                                        faces.Add(new FaceAndTransfom(oFace, null));
                                    }
                                }
                            }


                        }
                    }


                    if (oGO is GeometryInstance)
                    {
                        Transform transform = null;

                        var oGIO = GeometryObjectUtils.GetSymbolGeometryElementFromGeometryInstance(oGO, ref transform);
                        if (oGIO != null)
                        {
                            foreach (GeometryObject o in oGIO)
                            {
                                if (o != null)
                                {
                                    if (o is Solid)
                                    {
                                        var oSo = (Solid)o;

                                        if (oSo != null)
                                        {
                                            if (discardSolidsWithMinusVolume && oSo.Volume < 0) continue;

                                            //process solid
                                            if (oSo.Faces != null)
                                            {
                                                FaceArrayIterator oSolidIterator = oSo.Faces.ForwardIterator();
                                                while (oSolidIterator.MoveNext())
                                                {
                                                    if (oSolidIterator.Current != null && oSolidIterator.Current is Face)
                                                    {
                                                        Face oFace = (Face)oSolidIterator.Current;
                                                        faces.Add(new FaceAndTransfom(oFace, transform));
                                                    }
                                                }
                                            }


                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }

            return faces;
        }

        /// <summary>
        /// Boundary points of a face. Every edge of every loop is tessellated, and a point is added
        /// only when no collected point lies within 0.001 of it. Shared vertices of consecutive
        /// edges therefore appear once, the first occurrence is kept, and the order follows loops
        /// and edges. Each new point is checked against all earlier ones, so the cost grows with
        /// the square of the point count.
        /// </summary>
        public static List<XYZ> GetPointsOfFaceEadges(Face face)
        {
            List<XYZ> points = new List<XYZ>();

            foreach (EdgeArray ear in face.EdgeLoops)
            {
                foreach (Edge e in ear)
                {
                    var tsset = e.Tessellate();

                    foreach (var ptt in tsset)
                    {
                        // Example: after edge A-B has added points A and B, the next edge starts
                        // at B again. Its first point is within 0.001 of the stored B and is
                        // dropped, while its end point C is new and kept.
                        var filtered = points.Select(item => new { item = item, distace = Math.Abs(ptt.DistanceTo(item)) }).Where(a => a.distace < 0.001).Select(a => new { distace = a.distace, item = a.item });
                        if (filtered.Count() == 0)
                        {
                            points.Add(ptt);
                        }
                    }
                }
            }

            return points;

        }

        /// <summary>
        /// Lazy sequence: faces are processed only while the caller enumerates. Points are
        /// deduplicated within each face but not across faces, so a vertex shared by two faces
        /// appears twice.
        /// </summary>
        public static IEnumerable<XYZ> GetPointsOfFaceEadges(IEnumerable<Face> faces)
        {
            foreach (var f in faces)
            {
                var lp = GetPointsOfFaceEadges(f);
                foreach (XYZ item in lp)
                {
                    yield return item;
                }

            }
        }

        /// <summary>
        /// Faces of a single solid in the solid's own order. A solid with no faces gives an empty
        /// list, and the solid itself must not be null.
        /// </summary>
        public static List<Face> GetFacesAll(Autodesk.Revit.DB.Solid solid)
        {
            List<Face> oFaceList = new List<Face>();

            if (solid.Faces != null)
            {
                FaceArrayIterator oSolidIterator = solid.Faces.ForwardIterator();
                while (oSolidIterator.MoveNext())
                {
                    if (oSolidIterator.Current is Face)
                    {
                        Face oFace = (Face)oSolidIterator.Current;

                        oFaceList.Add(oFace);
                    }
                }
            }

            return oFaceList;
        }

        /// <summary>
        /// Turns a face boundary into curve loops of straight segments. Edges are tessellated, and
        /// consecutive segments are chained by tracking previousPoint, the free end of the last
        /// line. A segment that touches that end within 0.001 is appended, reversed if needed. A
        /// segment that touches neither end closes the current chain as one CurveLoop and starts a
        /// new chain.
        /// </summary>
        public static List<CurveLoop> GetCurveLoopList(Document doc, Face face)
        {
            List<CurveLoop> loopList = new List<CurveLoop>();

            List<Curve> lines = new List<Curve>();

            Autodesk.Revit.Creation.Application appCreate = doc.Application.Create;
            // Null means no chain is open, so the next segment is accepted as it is and starts a
            // new chain.
            XYZ previousPoint = null;

            foreach (EdgeArray ear in face.EdgeLoops)
            {
                foreach (Edge e in ear)
                {
                    List<XYZ> list = e.Tessellate().ToList();
                    for (int i = 0; i < list.Count - 1; i++)
                    {
                        XYZ startPoint = null;
                        XYZ endPoint = null;

                        if (previousPoint == null)
                        {
                            startPoint = list[i].CloneXYZ();
                            endPoint = list[i + 1].CloneXYZ();

                            previousPoint = list[i + 1].CloneXYZ();
                        }
                        else if (previousPoint.DistanceTo(list[i]) < 0.001)
                        {
                            // Forward case: the segment starts where the chain ended, so it keeps
                            // its tessellation order and its end becomes the new free end.
                            startPoint = list[i].CloneXYZ();
                            endPoint = list[i + 1].CloneXYZ();

                            previousPoint = list[i + 1].CloneXYZ();
                        }
                        else if (previousPoint.DistanceTo(list[i + 1]) < 0.001)
                        {
                            // Reversed case: the segment ends where the chain ended, so it is
                            // flipped and its start becomes the free end. For example, a chain
                            // ending at B followed by a segment from C to B adds the line B to C.
                            startPoint = list[i + 1].CloneXYZ();
                            endPoint = list[i].CloneXYZ();

                            previousPoint = list[i].CloneXYZ();
                        }
                        else
                        {
                            // Neither end touches the chain, so the collected lines become one
                            // CurveLoop, and both the line list and previousPoint are reset.
                            var loop = CurveLoop.Create(lines);
                            loopList.Add(loop);

                            previousPoint = null;
                            lines = new List<Curve>();

                            // Decrementing i before continue makes the for loop revisit the same
                            // segment, which now meets a null previousPoint and opens the new
                            // chain. Without it that segment would be lost.
                            i--;
                            continue;
                        }

                        Line line = LineUtils.NewLineBound(startPoint, endPoint);


                        lines.Add(line);
                    }
                }
            }

            // The last chain is never closed inside the loops, so it is added here. For a face
            // with no edges this passes an empty list to CurveLoop.Create.
            CurveLoop loop2 = CurveLoop.Create(lines);
            loopList.Add(loop2);

            return loopList;

        }

        /// <summary>
        /// Convenience overload that discards the line list that the full overload reports.
        /// </summary>
        public static List<CurveLoop> GetCurveLoopListWithReverse(Document doc, Face face)
        {
            List<Line> lines = new List<Line>();

            return GetCurveLoopListWithReverse(doc, face, ref lines);
        }

        /// <summary>
        /// Tessellates the face into lines and lets CurveArrayUtils build the loops. On return,
        /// lines holds whatever CurveArrayUtils leaves in the ref argument, which starts as the
        /// tessellated list.
        /// </summary>
        public static List<CurveLoop> GetCurveLoopListWithReverse(Document doc, Face face, ref List<Line> lines)
        {

            List<Line> oLines = GetLinesTessellated(doc.Application, face);

            // lines and oLines refer to the same list at this point, so any change made in place
            // through one is visible through the other.
            lines = oLines;

            var listToRet = CurveArrayUtils.GetCurveLoopListWithReverse(doc, oLines, ref lines);

            return listToRet;
        }

        /// <summary>
        /// One bound line per tessellation segment of every edge, in loop and edge order. Segments
        /// are neither chained nor deduplicated, so n segments give n lines in their tessellation
        /// directions.
        /// </summary>
        public static List<Line> GetLinesTessellated(Application application, Face face)
        {
            List<Line> oLines = new List<Line>();

            Autodesk.Revit.Creation.Application appCreate = application.Create;

            foreach (EdgeArray ear in face.EdgeLoops)
            {
                foreach (Edge e in ear)
                {
                    List<XYZ> list = e.Tessellate().ToList();
                    for (int i = 0; i < list.Count - 1; i++)
                    {
                        XYZ startPoint = list[i];
                        XYZ endPoint = list[i + 1];
                        Line line = LineUtils.NewLineBound(startPoint, endPoint);
                        oLines.Add(line);
                    }
                }
            }

            return oLines;

        }

        /// <summary>
        /// Same segmentation as GetLinesTessellated, appended to a new CurveArray created through
        /// the document's application.
        /// </summary>
        public static CurveArray GetCurveArray(Document doc, Face face)
        {

            Autodesk.Revit.Creation.Application appCreate = doc.Application.Create;

            CurveArray curves = appCreate.NewCurveArray();

            foreach (EdgeArray ear in face.EdgeLoops)
            {
                foreach (Edge e in ear)
                {
                    List<XYZ> list = e.Tessellate().ToList();
                    for (int i = 0; i < list.Count - 1; i++)
                    {
                        XYZ startPoint = null;
                        XYZ endPoint = null;

                        startPoint = list[i].CloneXYZ();
                        endPoint = list[i + 1].CloneXYZ();


                        var previousPoint = list[i + 1].CloneXYZ();




                        var line = LineUtils.NewLineBound(startPoint, endPoint);





                        curves.Append(line);
                    }
                }
            }



            return curves;

        }


        /// <summary>
        /// Exact edge curves, one per edge and without tessellation, so arcs and splines keep their
        /// type. AsCurve gives each edge in its own direction, which need not follow the loop.
        /// </summary>
        public static List<Curve> GetLinesCurvesFromFace(Application application, Face face)
        {
            List<Curve> oLines = new List<Curve>();

            Autodesk.Revit.Creation.Application appCreate = application.Create;

            foreach (EdgeArray ear in face.EdgeLoops)
            {
                foreach (Edge e in ear)
                {
                    var oCurve = e.AsCurve();

                    oLines.Add(oCurve);


                }
            }

            return oLines;



        }

        /// <summary>
        /// Sums Area over the list. A face whose Area throws adds nothing, so the sum leaves that
        /// face out instead of failing. An empty list gives 0.
        /// </summary>
        public static double GetFacesArea(List<Face> faces)
        {
            double retVal = 0;

            foreach (var f in faces)
            {
                try
                {
                    retVal = retVal + f.Area;
                }
                catch
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Intersects curve with the element's faces through IntersectionUtils. points is replaced
        /// by the returned intersections, and faces is handed on by ref to that call.
        /// </summary>
        public static void GetFacesData(Curve curve, Element element, ref List<XYZ> points, ref List<Face> faces)
        {

            Autodesk.Revit.ApplicationServices.Application m_app = element.Document.Application;

            points = IntersectionUtils.FindIntersectionsMethod(curve, element, ref faces, m_app);
        }

        public static void GetFacesDataBottom(Curve curve, Element element, ref List<XYZ> points, ref List<Face> faces)
        {
            List<XYZ> pointsOut = null;
            List<Face> outfaces = null;
            GetFacesData(curve, element, ref pointsOut, ref outfaces);

            foreach (var item in pointsOut)
            {
            }
        }

        /// <summary>
        /// Returns the face whose normal gives the smallest AngleUtils.GetMinAngle to basisX. The
        /// search starts with faces[0], so an empty list throws ArgumentOutOfRangeException. The
        /// strict comparison keeps the earlier face on ties.
        /// </summary>
        public static Face FindFaceBySmallestAngleToDir(List<Face> faces, XYZ basisX)
        {
            Face vF = faces[0];

            double anglemin = AngleUtils.GetMinAngle(basisX, GetNormal(vF));

            foreach (var f in faces)
            {
                var angle = AngleUtils.GetMinAngle(basisX, GetNormal(f));

                if (anglemin > angle)
                {
                    anglemin = angle;
                    vF = f;
                    continue;
                }
            }


            return vF;
        }

        /// <summary>
        /// Collects the faces of solids inside the element's geometry instances only. They are read
        /// from symbol geometry without any transform, so they stay in the symbol's coordinates,
        /// and faces of top-level solids are not included.
        /// </summary>
        public static List<Face> GetFacesInstanceAll(Element oElement)
        {
            List<Face> faces = new List<Face>();

            GeometryElement oGeometry = GeometryObjectUtils.GetGeometryElement(oElement, null, true, false, ViewDetailLevel.Fine);
            if (oGeometry != null && oGeometry != null)
            {
                //process Element geometry
                foreach (GeometryObject oGO in oGeometry)
                {
                    if (oGO != null && oGO is GeometryInstance)
                    {
                        GeometryInstance gi = oGO as GeometryInstance;
                        GeometryElement geometryElement = gi.SymbolGeometry;

                        if (geometryElement != null)
                        {
                            foreach (var geomObj in geometryElement)
                            {
                                if (geomObj != null && geomObj is Solid)
                                {
                                    var solid = geomObj as Solid;
                                    if (solid != null && solid.Faces != null)
                                    {
                                        var oSolidIterator = solid.Faces.ForwardIterator();
                                        while (oSolidIterator.MoveNext())
                                        {
                                            if (oSolidIterator.Current is Face)
                                            {
                                                var oFace = (Face)oSolidIterator.Current;

                                                faces.Add(oFace);
                                            }
                                        }
                                    }
                                }
                            }



                        }

                    }

                }

            }

            return faces;
        }

        /// <summary>
        /// Casts an unbounded line through oInsertionPoint along vector, intersects it with the
        /// element's faces, and picks the hit closest to roomPoint. That hit is written back to
        /// oInsertionPoint and its face is returned. With no hit the result is null and
        /// oInsertionPoint is unchanged, and any exception also gives null.
        /// </summary>
        public static Face GetFaceNearest2Point(Element Wall, ref XYZ oInsertionPoint, XYZ roomPoint, XYZ vector)
        {
            try
            {
                Face out1 = null;

                XYZ po10 = new XYZ(oInsertionPoint.X, oInsertionPoint.Y, oInsertionPoint.Z);

                Line line = LineUtils.NewLineUnbound(po10, vector);

                List<Face> points = new List<Face>();
                List<XYZ> pointsXYZ = IntersectionUtils.FindIntersectionsMethod(line, Wall, ref points, Wall.Document.Application);

                double minetedLenght = double.MaxValue;

                // Intersection points and faces are paired by index, pointsXYZ[i] with points[i],
                // so both lists from FindIntersectionsMethod must line up. Hits at distances 3.2
                // and 1.5 from roomPoint select the second.
                for (int i = 0; i <= pointsXYZ.Count - 1; i++)
                {
                    double distance2 = roomPoint.DistanceTo(pointsXYZ[i]);

                    if (distance2 < minetedLenght)
                    {
                        minetedLenght = distance2;
                        oInsertionPoint = pointsXYZ[i];
                        out1 = points[i];
                    }
                }

                return out1;
            }
            catch
            {
            }

            return null;
        }



        /// <summary>
        /// Approximates the middle of a face as the midpoint between the first boundary point and
        /// the boundary point farthest from it. For a rectangle with corners (0, 0), (4, 0), (4,
        /// 2), (0, 2) and pivot (0, 0), the farthest point is (4, 2) and the result is (2, 1), the
        /// true centre. For irregular shapes it is only the midpoint of that chord, and a face
        /// without boundary points fails on pEs[0] and yields null.
        /// </summary>
        public static XYZ GetMiddlePointOfFace(Autodesk.Revit.DB.Face face)
        {
            try
            {
                var pEs = GetPointsOfFaceEadges(face);

                XYZ pivot = pEs[0];
                var orderedPtEs = pEs.Select(item => new { item = item, dist = pivot.DistanceTo(item) }).OrderByDescending(a => a.dist).Select(a => a.item);

                XYZ last = orderedPtEs.FirstOrDefault();

                var orderedPtEsMiddle = PointUtils.GetMiddlePoint(pivot, last);

                return orderedPtEsMiddle;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetMiddlePointOfFace(Face face)  ", ex);
            }

            return null;
        }

        /// <summary>
        /// Faces of the element that pass through point within 0.001. On failure the error is
        /// logged and null is returned.
        /// </summary>
        public static List<Face> GetFacesOnPoint(Element element, XYZ point)
        {
            try
            {
                List<Face> retVal = new List<Face>();

                List<Face> faces = GetFacesAll(element);

                return GetFacesOnPoint(faces, point);
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetFacesOnPoint(Element element, XYZ point)  ", ex);
            }

            return null;
        }

        /// <summary>
        /// Same test against the instance's original geometry. When GetFacesAllOriginal returns
        /// null, that null is passed on to GetFacesOnPoint.
        /// </summary>
        public static List<Face> GetFacesOnPointOriginal(FamilyInstance element, XYZ point)
        {
            try
            {
                List<Face> faces = GetFacesAllOriginal(element);

                return GetFacesOnPoint(faces, point);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Keeps each face whose projection of point lies within 0.001 of point, so the point is on
        /// the face up to that tolerance. A list that IsNullOrEmptyIList rejects, or a null point,
        /// yields null rather than an empty list. A face whose projection throws or returns null is
        /// skipped.
        /// </summary>
        public static List<Face> GetFacesOnPoint(List<Face> faces, XYZ point)
        {
            try
            {
                if (!faces.IsNullOrEmptyIList() && point != null)
                {
                    List<Face> retVal = new List<Face>();

                    foreach (Face f in faces)
                    {
                        try
                        {
                            XYZ projected = ProjectionUtils.GetPointProjected(f, point);

                            if (projected != null)
                            {
                                if (point.DistanceTo(projected) < 0.001)
                                {
                                    retVal.Add(f);
                                }
                            }
                        }
                        catch
                        {
                        }

                    }

                    return retVal;
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetFacesOnPoint(List<Face> faces, XYZ point)  ", ex);
            }

            return null;
        }

        /// <summary>
        /// Flattens all loops of the face into one edge list, loop by loop. Failures are logged and
        /// give null.
        /// </summary>
        public static List<Edge> GetEdges(Face face)
        {
            try
            {
                var lstReturn = new List<Edge>();

                foreach (EdgeArray ear in face.EdgeLoops)
                {
                    foreach (Edge e in ear)
                    {
                        lstReturn.Add(e);
                    }
                }

                return lstReturn;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetEdges(Face face)  ", ex);
            }

            return null;
        }

        /// <summary>
        /// Same traversal as GetEdges(Face), but it returns each edge's AsCurve result.
        /// </summary>
        public static List<Curve> GetEdgesAsCurves(Face face)
        {
            try
            {
                var lstReturn = new List<Curve>();

                foreach (EdgeArray ear in face.EdgeLoops)
                {
                    foreach (Edge e in ear)
                    {
                        lstReturn.Add(e.AsCurve());
                    }
                }

                return lstReturn;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetEdges(Face face)  ", ex);
            }

            return null;
        }

        /// <summary>
        /// Edges of several faces in one list. An edge shared by two faces of the list appears once
        /// for each face.
        /// </summary>
        public static List<Edge> GetEdges(List<Face> faces)
        {
            try
            {
                var lstReturn = new List<Edge>();

                foreach (var face in faces)
                {
                    foreach (EdgeArray ear in face.EdgeLoops)
                    {
                        foreach (Edge e in ear)
                        {
                            lstReturn.Add(e);
                        }
                    }
                }

                return lstReturn;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetEdges(List<Face> faces)  ", ex);
            }

            return null;
        }

        /// <summary>
        /// Finds the face nearest each end of oLine among precomputed face and hit-point pairs. The
        /// second search skips faces equal to the first by IsFacesEqual, so the two results are
        /// different faces. The result holds exactly two entries, start first, or is empty when
        /// either end finds no face.
        /// </summary>
        public static List<System.Tuple<Face, XYZ>> FindNearestFacesToLineEndPoints(Line oLine, List<System.Tuple<Face, XYZ>> intersectingFaces)
        {
            List<System.Tuple<Face, XYZ>> retVal = new List<System.Tuple<Face, XYZ>>();

            var face0 = GetFaceNearestToPoint(LineUtils.GetEndPoint(oLine, 0), intersectingFaces);

            if (face0 != null)
            {
                var face1 = GetFaceNearestToPoint(LineUtils.GetEndPoint(oLine, 1), intersectingFaces, face0.Item1);
                if (face1 != null)
                {
                    retVal.Add(face0);
                    retVal.Add(face1);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the pair whose stored intersection point is nearest to point. When ommitFace is
        /// given, faces that match it by IsFacesEqual are passed over. Ties keep the earlier pair,
        /// and an empty list gives null.
        /// </summary>
        public static System.Tuple<Face, XYZ> GetFaceNearestToPoint(XYZ point, List<System.Tuple<Face, XYZ>> facesWithIntersectionPoints, Face ommitFace = null)
        {
            System.Tuple<Face, XYZ> retVal = null;
            double minDistance = double.MaxValue;

            foreach (var f in facesWithIntersectionPoints)
            {
                var dist = f.Item2.DistanceTo(point);
                // The omit check sits inside the distance check, so an omitted face never lowers
                // minDistance and a farther allowed face can still win.
                if (dist < minDistance)
                {
                    if (ommitFace == null || !FaceUtils.IsFacesEqual(ommitFace, f.Item1))
                    {
                        retVal = f;
                        minDistance = dist;
                    }

                }
            }

            return retVal;
        }

        /// <summary>
        /// Reference of a face from symbol geometry, taken for each geometry instance of the
        /// element. Later instances overwrite retVal, so the result comes from the last instance
        /// that has a solid with faces, and null is returned when none has one.
        /// </summary>
        public static Reference GetSymbolGeometryFirstFaceReference(Element el, Autodesk.Revit.Creation.Application appCreate)
        {
            Reference retVal = null;

            var oGeom = GeometryObjectUtils.GetGeometryElement(el, appCreate, null, true, true, ViewDetailLevel.Fine);

            CurveArray curArray = new CurveArray();
            List<Line> lines = new List<Line>();
            foreach (GeometryObject oGeomObj in oGeom)
            {
                var gi = oGeomObj as GeometryInstance;
                if (gi == null)
                    continue;
                var instance = gi.SymbolGeometry as GeometryElement;
                foreach (GeometryObject oObj in instance)
                {
                    var oSo = oObj as Solid;
                    // Only the first face of the first solid with faces of each instance is read;
                    // other objects and empty solids are passed over.
                    if (oSo == null || oSo.Faces.IsEmpty)
                        continue;
                    var oFace = oSo.Faces[0] as Face;
                    retVal = oFace.Reference;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns planar faces whose stored normal almost equals searchDirection after that
        /// direction is moved into the faces' frame with the inverse of t. Example: if t rotates 90
        /// degrees about Z, a search along (1, 0, 0) becomes (0, -1, 0) locally. With t null the
        /// direction is used as given, and failures give an empty list.
        /// </summary>
        public static List<PlanarFace> FindPlannarFacesByDirection(XYZ searchDirection, Transform t, List<Face> allFaces)
        {
            List<PlanarFace> filteredPlannarFaces = new List<PlanarFace>();

            try
            {
                if (t != null)
                {
                    searchDirection = t.Inverse.OfVector(searchDirection);
                }

                var searchDirectionTMP = searchDirection;

                filteredPlannarFaces = allFaces.Where(face => face is PlanarFace).Select(face => new { face = face, plannarFace = face as PlanarFace })
                                    .Where(a => GetNormal(a.plannarFace, t, useTransform: false).IsAlmostEqualTo(searchDirectionTMP)).Select(a => a.plannarFace).ToList();
            }
            catch
            {

            }

            return filteredPlannarFaces;
        }

        /// <summary>
        /// Per-face version for FaceAndTransfom entries: each face's own T is inverted to bring
        /// searchDirection into that face's frame before the normal comparison. Every entry needs a
        /// non-null T, otherwise the exception empties the result.
        /// </summary>
        public static List<FaceAndTransfom> FindPlannarFacesByDirection(XYZ searchDirection, List<FaceAndTransfom> allFaces)
        {
            List<FaceAndTransfom> filteredPlannarFaces = new List<FaceAndTransfom>();

            try
            {
                var first = allFaces.Where(face => face.Face is PlanarFace).Select(face => new { face = face, plannarFace = face.Face as PlanarFace });

                first = first.Where(a => GetNormal(a.plannarFace, a.face.T, useTransform: false).IsAlmostEqualTo(a.face.T.Inverse.OfVector(searchDirection)));

                filteredPlannarFaces = first.Select(a => a.face).ToList();
            }
            catch
            {

            }

            return filteredPlannarFaces;
        }

        /// <summary>
        /// Like the t-based filter, but it accepts normals along either searchDirection or its
        /// negation, so both sides of a thin solid are returned as plain Face objects.
        /// </summary>
        public static List<Face> FindFacesByDirectionAndNegate(XYZ searchDirection, Transform t, List<Face> allFaces)
        {
            List<Face> retVal = new List<Face>();

            try
            {
                if (t != null)
                {
                    searchDirection = t.Inverse.OfVector(searchDirection);
                }

                var searchDirectionTMP = searchDirection;
                var searchDirectionNegate = searchDirectionTMP.Negate();

                var filteredPlannarFaces = allFaces.Where(face => face is PlanarFace).Select(face => new { face = face, plannarFace = face as PlanarFace })
                                    .Where(a => GetNormal(a.plannarFace, t, useTransform: false).IsAlmostEqualTo(searchDirectionTMP) ||
                                    GetNormal(a.plannarFace, t, useTransform: false).IsAlmostEqualTo(searchDirectionNegate)).Select(a => a.plannarFace).ToList();



                if (filteredPlannarFaces != null && filteredPlannarFaces.Count() > 0)
                {
                    retVal.AddRange(filteredPlannarFaces.ToList());
                }
            }
            catch
            {

            }

            return retVal;
        }

        /// <summary>
        /// Wrapper with a different argument order. The direction is passed through its own
        /// parameter, so the caller's variable is not changed by the ref overload.
        /// </summary>
        public static List<PlanarFace> FindPlannarFacesByDirection(Document doc, List<Face> allFaces, XYZ searchDirection, Transform t)
        {
            return FindPlannarFacesByDirection(doc, ref searchDirection, t, allFaces);
        }

        /// <summary>
        /// Accepts normals along the direction or its opposite, then orders the matches along the
        /// direction. Because searchDirection is ref, the caller receives the direction converted
        /// into the faces' frame when t is given.
        /// </summary>
        public static List<PlanarFace> FindPlannarFacesByDirection(Document doc, ref XYZ searchDirection, Transform t, List<Face> allFaces)
        {
            List<PlanarFace> filteredPlannarFaces = new List<PlanarFace>();

            try
            {
                if (t != null)
                {
                    searchDirection = t.Inverse.OfVector(searchDirection);
                }

                var searchDirectionTMP = searchDirection;
                var searchDirectionNegate = searchDirection.Negate();

                filteredPlannarFaces = allFaces.Where(face => face is PlanarFace).Select(face => new { face = face, plannarFace = face as PlanarFace })
                                    .Where(a =>
                                    GetNormal(a.plannarFace).IsAlmostEqualTo(searchDirectionTMP) ||
                                    GetNormal(a.plannarFace).IsAlmostEqualTo(searchDirectionNegate)).Select(a => a.plannarFace).ToList();

                // Ordering uses the converted direction and the faces' untransformed origins, so
                // both are in the same frame.
                filteredPlannarFaces = OrderFacesByDirection(doc, filteredPlannarFaces, searchDirection);
            }
            catch
            {

            }

            return filteredPlannarFaces;
        }

        /// <summary>
        /// Normal of the face, optionally mapped by t. With useTransform false, t is ignored and
        /// the normal stays in the face's own frame, which the direction filters need because they
        /// move the search vector instead. A failed mapping keeps the untransformed normal, and
        /// failing to get any normal yields null.
        /// </summary>
        public static XYZ GetNormal(Face f, Transform t, bool useTransform = true)
        {
            try
            {
                var norm = GetNormal(f);

                try
                {
                    if (t != null)
                    {
                        if (useTransform)
                        {
                            //!!!! in this line is removed x, y translation !!!!
                            norm = t.OfVector(norm);
                        }
                    }
                }
                catch { }

                return norm;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Normal of a face through three fallbacks: ComputeNormal at a parameter built from the
        /// face origin's X and Y, then FaceNormal for planar faces, then ComputeNormal at UV (0,
        /// 0). For planar faces the normal is the same everywhere, so each step gives it. For
        /// curved faces the result depends on which parameter was used, and null is returned if
        /// every step fails.
        /// </summary>
        public static XYZ GetNormal(Face f)
        {
            try
            {
                try
                {
                    XYZ origin = GetNotTransformedOrigin(f);
                    if (origin != null)
                    {
                        // The origin's model X and Y are used directly as U and V parameters, not
                        // projected onto the surface.
                        return f.ComputeNormal(new Autodesk.Revit.DB.UV(origin.X, origin.Y));
                    }
                }
                catch { }

                if (f is PlanarFace)
                {
                    return (f as PlanarFace).FaceNormal;
                }

                return f.ComputeNormal(new UV());
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Returns the origin of planar, conical, cylindrical and revolved faces. Any other face
        /// type, a null face or an error gives null, which sends GetNormal to its later fallbacks.
        /// </summary>
        public static XYZ GetNotTransformedOrigin(Face face)
        {
            try
            {
                if (face != null)
                {
                    if (face is PlanarFace)
                    {
                        return (face as PlanarFace).Origin;
                    }

                    if (face is ConicalFace)
                    {
                        return (face as ConicalFace).Origin;
                    }

                    if (face is CylindricalFace)
                    {
                        return (face as CylindricalFace).Origin;
                    }

                    if (face is RevolvedFace)
                    {
                        return (face as RevolvedFace).Origin;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Normal at a parameter made from origin's X and Y. If that throws, the FaceNormal of a
        /// planar face is returned, while for a non-planar face the cast gives null and the result
        /// is null.
        /// </summary>
        public static XYZ GetNormal(Face f, Autodesk.Revit.DB.XYZ origin)
        {
            try
            {
                try
                {
                    return f.ComputeNormal(new Autodesk.Revit.DB.UV(origin.X, origin.Y));
                }
                catch { }

                return (f as PlanarFace).FaceNormal;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Sorts planar faces by how far along direction their origins lie. An unbounded line
        /// through the global origin serves as the axis, and each origin's projection is measured
        /// to the point 10000 units out on it, smallest distance first. With direction (1, 0, 0),
        /// origins at x = 5 and x = 2 give 9995 and 9998, so x = 5 comes first. This holds for
        /// projections short of 10000, and on error the input order is returned.
        /// </summary>
        public static List<PlanarFace> OrderFacesByDirection(Document doc, List<PlanarFace> faces, XYZ direction)
        {
            try
            {
                Autodesk.Revit.DB.Line tstLine = LineUtils.NewLineUnbound(Autodesk.Revit.DB.XYZ.Zero, direction);
                Autodesk.Revit.DB.XYZ tstP = Autodesk.Revit.DB.XYZ.Zero + (direction) * 10000;
                faces = faces.OrderBy(x => ProjectionUtils.GetPointProjected(tstLine, x.Origin).DistanceTo(tstP)).ToList();
            }
            catch
            {

            }

            return faces;
        }

        /// <summary>
        /// Same ordering with the axis through startPoint. When t is given, each origin is first
        /// mapped by t, so faces in local coordinates are ordered along an axis in the frame of
        /// startPoint.
        /// </summary>
        public static List<PlanarFace> OrderFacesByDirection90(Document doc, List<PlanarFace> faces, XYZ startPoint, XYZ direction, Transform t = null)
        {
            try
            {


                Autodesk.Revit.DB.Line tstLine = LineUtils.NewLineUnbound(startPoint, direction);
                Autodesk.Revit.DB.XYZ tstP = startPoint + (direction) * 10000;
                if (t == null)
                {
                    faces = faces.OrderBy(x => ProjectionUtils.GetPointProjected(tstLine, x.Origin).DistanceTo(tstP)).ToList();
                }
                else
                {
                    faces = faces.OrderBy(x => ProjectionUtils.GetPointProjected(tstLine, t.OfPoint(x.Origin)).DistanceTo(tstP)).ToList();
                }
            }
            catch
            {

            }

            return faces;
        }

        /// <summary>
        /// Same as OrderFacesByDirection90, but each face is measured by GetFaceCenter, the surface
        /// point at the centre of its UV box, instead of by its origin.
        /// </summary>
        public static List<PlanarFace> OrderFacesByDirectionByFaceCenter(Document doc, List<PlanarFace> faces, XYZ startPoint, XYZ direction, Transform t = null)
        {
            try
            {


                Autodesk.Revit.DB.Line tstLine = LineUtils.NewLineUnbound(startPoint, direction);
                Autodesk.Revit.DB.XYZ tstP = startPoint + (direction) * 10000;
                if (t == null)
                {
                    faces = faces.OrderBy(x => ProjectionUtils.GetPointProjected(tstLine, GetFaceCenter(x)).DistanceTo(tstP)).ToList();
                }
                else
                {
                    faces = faces.OrderBy(x => ProjectionUtils.GetPointProjected(tstLine, t.OfPoint(GetFaceCenter(x))).DistanceTo(tstP)).ToList();
                }
            }
            catch
            {

            }

            return faces;
        }

        /// <summary>
        /// Planar faces adjacent to face across the edges of its longest edge loop, found through
        /// both faces of each edge. IsValidJoinedFace skips the face itself, non-planar neighbours
        /// and repeats, so each neighbour appears once, in edge order. On error the faces collected
        /// so far are returned.
        /// </summary>
        public static List<PlanarFace> GetAllJoinedFaces(PlanarFace face)
        {
            List<PlanarFace> result = new List<PlanarFace>();

            try
            {
                var longestEdgeLoops = face.EdgeLoops.GetLongestEdgeLoop();

                if (longestEdgeLoops != null && !longestEdgeLoops.IsEmpty)
                {
                    foreach (Autodesk.Revit.DB.Edge edge in longestEdgeLoops)
                    {
                        Autodesk.Revit.DB.Face f0 = edge.GetFace(0);
                        Autodesk.Revit.DB.Face f1 = edge.GetFace(1);

                        if (IsValidJoinedFace(face, result, f0))
                        {
                            result.Add(f0 as PlanarFace);
                        }

                        if (IsValidJoinedFace(face, result, f1))
                        {
                            result.Add(f1 as PlanarFace);
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Returns the neighbour of face across e: the first of the edge's two faces that is planar
        /// and not face itself, with GetFace(0) checked first. Null when neither qualifies.
        /// </summary>
        public static PlanarFace GetJoinedFace(Edge e, PlanarFace face)
        {
            List<PlanarFace> result = new List<PlanarFace>();

            try
            {
                Face f0 = e.GetFace(0);
                Face f1 = e.GetFace(1);

                if (IsValidJoinedFace(face, result, f0))
                {
                    result.Add(f0 as PlanarFace);
                }

                if (IsValidJoinedFace(face, result, f1))
                {
                    result.Add(f1 as PlanarFace);
                }
            }
            catch
            {

            }

            return result.FirstOrDefault();
        }

        /// <summary>
        /// Accepts f only when it is a PlanarFace, differs from face by the != operator, and is not
        /// already in result. result is only read here.
        /// </summary>
        public static bool IsValidJoinedFace(PlanarFace face, List<PlanarFace> result, Face f)
        {
            bool retVal = false;

            try
            {
                if (f != null && f is PlanarFace)
                {
                    PlanarFace pf = (f as PlanarFace);
                    if (pf != face && !result.Contains(pf))
                    {
                        retVal = true;
                    }
                }
            }
            catch { }

            return retVal;

        }


        /// <summary>
        /// True when every face's normal almost equals the reference normal, which is the first
        /// non-null one. An empty list is true, and a null normal met after the reference is set
        /// throws and gives false.
        /// </summary>
        internal static bool IsAllNormalsEqual(List<PlanarFace> joinedFaces)
        {
            try
            {
                XYZ norm = null;

                foreach (var pf in joinedFaces)
                {
                    if (norm == null)
                    {
                        norm = GetNormal(pf);
                    }
                    else if (!GetNormal(pf).IsAlmostEqualTo(norm))
                    {
                        return false;
                    }
                }


                return true;
            }
            catch
            {
            }

            return false;

        }

        /// <summary>
        /// Every later face must point exactly opposite to the first face's normal. Two opposite
        /// faces pass, but A, -A, A fails because the third face is compared with the first, not
        /// with the second. An empty list is true.
        /// </summary>
        internal static bool IsAllNormalsContrallilyEqual(List<PlanarFace> joinedFaces)
        {
            try
            {
                XYZ norm = null;

                foreach (var pf in joinedFaces)
                {
                    if (norm == null)
                    {
                        norm = GetNormal(pf);
                    }
                    else if (!GetNormal(pf).Negate().IsAlmostEqualTo(norm))
                    {
                        return false;
                    }
                }


                return true;
            }
            catch
            {
            }

            return false;

        }

        /// <summary>
        /// Surface point at the centre of the face's UV bounding box. For a non-convex or holed
        /// face that point may lie outside the face's own boundary. Null on error.
        /// </summary>
        public static XYZ GetFaceCenter(Face f)
        {
            try
            {
                BoundingBoxUV bbox = f.GetBoundingBox();
                // Example: U from 1 to 5 and V from 0 to 2 give the parameter (3, 1).
                UV pInByCord = new UV((bbox.Max.U - bbox.Min.U) / 2 + bbox.Min.U, (bbox.Max.V - bbox.Min.V) / 2 + bbox.Min.V);
                return f.Evaluate(pInByCord);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Evaluates the face at the two corners of its UV box, so min and max are surface points,
        /// not the corners of a 3D bounding box. Both stay null if evaluation fails at once, and
        /// min can be set while max stays null.
        /// </summary>
        public static void GetFaceMinMax(Face f, out XYZ min, out XYZ max)
        {
            min = null;
            max = null;

            try
            {
                BoundingBoxUV bbox = f.GetBoundingBox();

                min = f.Evaluate(bbox.Min);
                max = f.Evaluate(bbox.Max);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Moves point by transition along v and returns the moved point only if it lies on f. The
        /// test projects the point onto the face and compares with IsAlmostEqualTo. Example: point
        /// (0, 0, 0), v (1, 0, 0) and transition 2 test (2, 0, 0). A null face or vector, or a
        /// transition of zero or less, gives null.
        /// </summary>
        public static XYZ GetPointOnFaceFromPoint(Face f, XYZ point, XYZ v, double transition)
        {
            if (f != null && v != null && transition > 0)
            {
                XYZ projectedPt = point + v * transition;
                XYZ evaluatedProjectionOnFace = ProjectionUtils.GetPointProjected(f, projectedPt);

                if (evaluatedProjectionOnFace != null && evaluatedProjectionOnFace.IsAlmostEqualTo(projectedPt))
                {
                    return evaluatedProjectionOnFace;
                }
            }

            return null;
        }


        /// <summary>
        /// Facing direction of a family instance, normally its FacingOrientation. For an instance
        /// whose location curve is an arc, the direction is rebuilt from that curve. On a null
        /// instance or any failure, the method returns whatever vector was set before the error, or
        /// null when nothing was set.
        /// </summary>
        public static XYZ GetFacingOrientation(FamilyInstance stud)
        {
            XYZ vector = null;

            try
            {
                if (stud != null)
                {
                    vector = stud.FacingOrientation;


                    Curve curve = LocationUtils.GetLocationCurveCurve(stud);

                    if (curve is Autodesk.Revit.DB.Arc)
                    {
                        var vectorOfCurve = VectorUtils.GetVectorOfCurve(curve);

                        // Crossing with Z drops the vertical part: (a, b, c) x (0, 0, 1) = (b, -a,
                        // 0). A curve vector (1, 0, 0) thus gives (0, -1, 0), which is horizontal
                        // and perpendicular to the curve vector.
                        var normalToVectorOfCurve = vectorOfCurve.CrossProduct(XYZ.BasisZ);

                        Parameter pr = stud.get_Parameter(BuiltInParameter.ELEM_ROTATION_PARAM);

                        if (pr != null)
                        {
                            // The element rotation parameter, read as a value in Revit's internal
                            // angle unit (radians), turns that perpendicular about the curve
                            // vector. Without the parameter, the FacingOrientation value is kept.
                            Transform t = Transform.CreateRotation(vectorOfCurve, pr.AsDouble());

                            vector = t.OfVector(normalToVectorOfCurve);
                        }

                    }



                }
            }
            catch
            {
            }

            return vector;
        }

        /// <summary>
        /// Edge curves grouped per loop, with one inner list for each non-empty loop, in loop
        /// order. A null face gives an empty outer list.
        /// </summary>
        public static List<List<Curve>> GetFaceLoops(Face f)
        {
            List<List<Curve>> faceLoops = new List<List<Curve>>();

            if (f != null)
            {
                foreach (EdgeArray edgeArray in f.EdgeLoops)
                {
                    if (edgeArray != null && edgeArray.Size > 0)
                    {
                        List<Curve> edgesCurves = new List<Curve>();

                        foreach (Edge e in edgeArray)
                        {
                            edgesCurves.Add(e.AsCurve());
                        }

                        if (!edgesCurves.IsNullOrEmptyIList())
                        {
                            faceLoops.Add(edgesCurves);
                        }
                    }
                }
            }

            return faceLoops;
        }

        /// <summary>
        /// Finds the largest planar face of the element whose normal matches vector, using the
        /// out-parameter face collector and dropping negative-volume solids. The Identity start
        /// value is always overwritten by the out argument, so the transform is null when the
        /// element has no instance faces. The filter then uses vector unchanged.
        /// </summary>
        public static PlanarFace GetBiggestFaceByDirection(Element element, XYZ vector)
        {
            PlanarFace face = null;

            try
            {
                var partFacesTransform = Transform.Identity;
                List<Face> partFaces = GetFacesAll(element, out partFacesTransform, true);


                face = GetFace(partFaces, partFacesTransform, vector);
            }
            catch
            {
            }

            return face;
        }

        /// <summary>
        /// Filters partFaces by frontVector in the frame given by partFacesTransform and keeps the
        /// largest by area.
        /// </summary>
        public static PlanarFace GetFace(List<Face> partFaces, Transform partFacesTransform, XYZ frontVector)
        {
            PlanarFace retVal = null;

            try
            {
                var filtered = FindPlannarFacesByDirection(frontVector, partFacesTransform, partFaces);

                // The biggest matching face comes first. An empty match throws and returns null.
                filtered = filtered.OrderByDescending(x => x.Area).ToList();

                retVal = filtered.First();
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// True when every distinct boundary point of faceOfInterest lies on mainFace according to
        /// PointUtils.IsPointOnFace. Only boundary points are tested, not the interior of
        /// faceOfInterest, and null inputs or errors give false.
        /// </summary>
        public static bool IsOnFace(Face mainFace, Face faceOfInterest)
        {
            try
            {
                if (mainFace != null && faceOfInterest != null)
                {
                    var pts = GetPointsOfFaceEadges(faceOfInterest).GetDistinctPoints();

                    return pts.All(x => PointUtils.IsPointOnFace(mainFace, x));
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Same test for a curve, applied to the points that CurveUtils.GetPointsOfCurves produces
        /// for it.
        /// </summary>
        public static bool IsOnFace(Face mainFace, Curve c)
        {
            try
            {
                if (c != null && mainFace != null)
                {
                    var pts = CurveUtils.GetPointsOfCurves(new List<Curve> { c }, true, false).GetDistinctPoints();

                    return pts.All(x => PointUtils.IsPointOnFace(mainFace, x));

                }
            }
            catch { }
            return false;
        }
    }

}
