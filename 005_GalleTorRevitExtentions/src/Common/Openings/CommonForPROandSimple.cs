/*
 * Helpers for placing rectangular and round openings where a line passes through a host element.
 * The code finds where the line crosses walls, floors, ceilings, beams and columns, removes
 * repeated or unsupported element pairs from a cut, and works out a rotation angle and opening
 * sizes that it writes into family parameters. FindIntersectionDataByPlanes picks a helper by host
 * type. The wall and floor helpers take the host's side planar faces and intersect the line with
 * their planes. Structural framing and columns go through BeamUtils and then
 * ExtractTopBottomFacesForPlaneCreation. Most methods catch exceptions with empty catch blocks, so
 * a failure leaves outputs null, empty or unchanged instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using GalleTor.ElementUtils;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Geometry;
using GalleTor.MepUtils;
using GalleTor.Utilities;
using GalleTor.ElementExtentions;
using Op = GalleTor.Revit.Extentions.Common.Openings;
using WallUtilities = GalleTor.Revit.Extentions.BID.WallJoins.WallUtilities;
using GalleTor.Revit.Extentions.ExplodeWall;
using GalleTor.Revit.Extentions.Revit2016Extentions;
using GalleTor.Revit.Extentions.InsertElements.InsertElements;

namespace GalleTor.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// this class represents common methods for creation and deciding the data for Rectangle and Circle Openings
    /// </summary>
    public static class CommonForPROandSimple
    {
        #region attributes fixed      

        /// <summary>
        /// Returns either an empty list or exactly two entries. The first is the face whose stored
        /// intersection point is closest to the line's start. The second is the face closest to the
        /// line's end, with the first face excluded. If either lookup finds nothing, the result is
        /// empty, so callers can test Count == 2.
        /// </summary>
        public static List<Tuple<Face, XYZ>> FindNearestFacesToLineEndPoints(Line oLine, List<Tuple<Face, XYZ>> intersectingFaces)
        {
            var faces = new List<Tuple<Face, XYZ>>();
            var firstFace = GetFaceNearestToPoint(CurveUtils.GetEndPoint(oLine, 0), intersectingFaces);
            if (firstFace != null)
            {
                // The first face is passed as the face to skip so that both ends cannot resolve to
                // the same face. Sameness is decided by NewWallInformation.IsFacesEqual, not by
                // reference.
                var secondFace = GetFaceNearestToPoint(CurveUtils.GetEndPoint(oLine, 1), intersectingFaces, firstFace.Item1);
                if (secondFace != null)
                {
                    faces.Add(firstFace);
                    faces.Add(secondFace);
                }
            }
            return faces;
        }

        /// <summary>
        /// Makes a linear scan that compares each entry's stored intersection point, not the face
        /// itself, with the given point. An empty list returns null. Because the comparison is
        /// strict, the first of two equally close entries wins.
        /// </summary>
        public static Tuple<Face, XYZ> GetFaceNearestToPoint(XYZ point, List<Tuple<Face, XYZ>> facesWithIntersectionPoints, Face ommitFace = null)
        {
            Tuple<Face, XYZ> retval = null;
            double min = double.MaxValue;

            foreach (var item in facesWithIntersectionPoints)
            {
                var distance = item.Item2.DistanceTo(point);
                if (distance < min)
                {
                    // The skip check runs only after an entry has beaten the current minimum, and
                    // a skipped entry does not lower min. So with the skipped face at distance 1
                    // and another face at distance 3, the face at 3 is still returned.
                    if (ommitFace != null && NewWallInformation.IsFacesEqual(ommitFace, item.Item1))
                    {
                        continue;
                    }
                    retval = item;
                    min = distance;
                }
            }

            return retval;
        }

        /// <summary>
        /// Keeps only faces that the line crosses exactly once. A face with a null result, no hit,
        /// or two or more hits (for example a curved face entered and left) is dropped entirely,
        /// not trimmed to one point.
        /// </summary>
        public static List<Tuple<Face, XYZ>> GetIntersectingFaces(Line oLine, List<Face> beamFaces)
        {
            var intersectingFaces = new List<Tuple<Face, XYZ>>();
            foreach (Face face in beamFaces)
            {
                var intersections = IntersectionUtils.GetIntersections(oLine, face);
                if (intersections != null && intersections.Count == 1)
                {
                    intersectingFaces.Add(new Tuple<Face, XYZ>(face, intersections[0]));
                }
            }
            return intersectingFaces;
        }
        #endregion

        /// <summary>
        /// this method removes duplicate and not supported element pairs from the cut
        /// </summary>
        /// <param name="cut"></param> the provided cut
        /// <param name="allDocuments"></param> the documents
        public static void CleanCutElementsFromDublicatesAndNotSupportedElements(
            Op.Serialization.CORvtCut cut,
            List<Document> allDocuments,
            ref bool notSupportedHostElements)
        {
            // Maps each Main element id to the Linked ids already seen with it. This lets a
            // repeated Main/Linked combination be found in one pass.
            var elementsWithPairedLinkedElements = new Dictionary<int, List<int>>();
            var dublicates = new List<Op.Serialization.PelreLiaElementPair>();
            // First pass: a pair whose Main and Linked ids both match an earlier pair goes on the
            // removal list. The earliest occurrence stays in the cut.
            foreach (var pair in cut.Elements)
            {
                if (!elementsWithPairedLinkedElements.ContainsKey(pair.Main.Id))
                {
                    elementsWithPairedLinkedElements.Add(pair.Main.Id, new List<int> { pair.Linked.Id });
                }
                else
                {
                    var isNotDublicate = true;
                    foreach (var id in elementsWithPairedLinkedElements[pair.Main.Id])
                    {
                        if (id == pair.Linked.Id)
                        {
                            dublicates.Add(pair);
                            isNotDublicate = false;
                            break;
                        }
                    }
                    if (isNotDublicate)
                    {
                        elementsWithPairedLinkedElements[pair.Main.Id].Add(pair.Linked.Id);
                    }
                }
            }
            // Removal happens after the scan because removing from cut.Elements inside the foreach
            // above would invalidate the enumerator. Any failure from Remove is ignored.
            foreach (var pair in dublicates)
            {
                try
                {
                    cut.Elements.Remove(pair);
                }
                catch
                {
                }
            }

            // The same list variable is reused to collect pairs whose host is not supported.
            dublicates = new List<Op.Serialization.PelreLiaElementPair>();
            if (allDocuments != null)
            {
                foreach (var pair in cut.Elements)
                {
                    var host = Op.CommonCutOpening.GetHost(pair, allDocuments);
                    try
                    {
                        // Only a structural foundation host that is not a Floor is marked for
                        // removal. Floors, roofs, ceilings and walls stay. Pairs with a null host
                        // or a category outside this list also stay. An exception here, such as a
                        // host without a Category, is swallowed and the pair is kept.
                        if (host != null && (host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors ||
                            host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation ||
                            host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs ||
                            host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings ||
                            host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls))
                        {
                            if (host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation &&
                                !(host is Floor))
                            {
                                dublicates.Add(pair);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // The flag is raised only when every remaining pair is unsupported, meaning the cut is
            // about to become empty. The method never sets it back to false, so the caller's
            // starting value survives otherwise.
            if (dublicates.Count != 0 &&
                cut.Elements.Count != 0 &&
                dublicates.Count == cut.Elements.Count)
            {
                notSupportedHostElements = true;
            }

            foreach (var pair in dublicates)
            {
                try
                {
                    cut.Elements.Remove(pair);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// this method returns the planes for the host and the insertion points oLine vs the provided host
        /// </summary>
        /// <param name="oHostElement"></param> the host element
        /// <param name="lFace"></param> the faces which are intersected by the line
        /// <param name="oLine"></param> the provided line
        /// <param name="l"></param> the points which are intersected ont he host by the line
        public static void FindIntersectionDataByPlanes(Element oHostElement,
            ref List<Face> lFace,
            Line oLine,
            ref List<XYZ> l)
        {
            // Only HostObject hosts are handled. Any other element leaves lFace and l exactly as
            // the caller passed them. The planes computed by the helpers are local here and are
            // discarded.
            var ho = oHostElement as HostObject;

            if (ho != null)
            {
                Plane topPlane = null, bottomPlane = null;

                if (oHostElement is Wall)
                {
                    // For walls the outputs come back ordered exterior first, then interior.
                    FindOpeningInsertionDataForWall(oHostElement, ref lFace, oLine, ref l, ho, ref topPlane, ref bottomPlane);
                }
                else if (oHostElement is CeilingAndFloor || oHostElement is Floor)
                {
                    // For floors and ceilings the outputs come back ordered top first, then
                    // bottom.
                    FindOpeningInsertionDataForCeilingOrFloor(oHostElement, ref lFace, oLine, ref l, ho, ref topPlane, ref bottomPlane);
                }
            }
        }

        /// <summary>
        /// Uses the top and bottom layer planar faces from HostObjectUtilities.GetPlanarFaces. From
        /// each side it takes the first face whose plane the line crosses. lFace and l are replaced
        /// only when both sides produced a face. Otherwise the caller's lists are left untouched.
        /// </summary>
        private static void FindOpeningInsertionDataForCeilingOrFloor(Element oHostElement,
            ref List<Face> lFace,
            Line oLine,
            ref List<XYZ> l,
            HostObject ho,
            ref Plane topPlane,
            ref Plane bottomPlane)
        {
            var topSideFaces = HostObjectUtilities.GetPlanarFaces(ho, LayerType.Top);
            var bottomSideFaces = HostObjectUtilities.GetPlanarFaces(ho, LayerType.Bottom);
            PlanarFace ftop = null; topPlane = null;
            PlanarFace fbottom = null; bottomPlane = null;
            XYZ topIntersection = null, bottomIntersection = null;

            if (topSideFaces != null && topSideFaces.Count > 0)
            {
                GetPlanarFaceIfLineIntersectsItsPlane(oHostElement.Document, oLine, topSideFaces, ref ftop, ref topIntersection, ref topPlane);
            }
            if (bottomSideFaces != null && bottomSideFaces.Count > 0)
            {
                GetPlanarFaceIfLineIntersectsItsPlane(oHostElement.Document, oLine, bottomSideFaces, ref fbottom, ref bottomIntersection, ref topPlane);
            }

            // Both sides are required. A line that meets only the top or only the bottom plane
            // produces no output.
            if (ftop != null && fbottom != null)
            {
                l = new List<XYZ>();
                l.Add(topIntersection);
                l.Add(bottomIntersection);

                lFace = new List<Face>();
                lFace.Add(ftop);
                lFace.Add(fbottom);
                // The two selected faces are passed through
                // NewWallInformation.GetFacesWithReferences together with the host, and its result
                // becomes the output face list.
                lFace = NewWallInformation.GetFacesWithReferences(oHostElement, lFace, null);
            }
        }

        /// <summary>
        /// Uses the wall's interior and exterior shell planar faces. If only one side is hit, the
        /// line is lengthened by twice the wall thickness at both ends and the missing side is
        /// searched again. For example, a 0.5 thick wall gets 1.0 added at each end. Output happens
        /// only when both sides end up with a face.
        /// </summary>
        private static void FindOpeningInsertionDataForWall(Element oHostElement,
            ref List<Face> lFace,
            Line oLine,
            ref List<XYZ> l,
            HostObject ho,
            ref Plane interiorPlane,
            ref Plane exteriorPlane)
        {
            var interiorFaces = WallUtilities.GetWallSidePlanarFaces(ho, ShellLayerType.Interior);
            var exteriorFaces = WallUtilities.GetWallSidePlanarFaces(ho, ShellLayerType.Exterior);
            PlanarFace finterior = null; interiorPlane = null;
            PlanarFace fexterior = null; exteriorPlane = null;
            XYZ interiorIntersection = null, exteriorIntersection = null;

            if (interiorFaces != null && interiorFaces.Count > 0)
            {
                GetPlanarFaceIfLineIntersectsItsPlane(oHostElement.Document, oLine, interiorFaces, ref finterior, ref interiorIntersection, ref interiorPlane);
            }
            if (exteriorFaces != null && exteriorFaces.Count > 0)
            {
                GetPlanarFaceIfLineIntersectsItsPlane(oHostElement.Document, oLine, exteriorFaces, ref fexterior, ref exteriorIntersection, ref exteriorPlane);
            }

            // The thickness is read before the retry branches, so it is fetched even when neither
            // retry runs.
            var wtf = HostObjectUtilities.GetThickness(oHostElement as Wall);
            // Exactly one side hit: only the missing side is searched again with the longer line.
            // The side already found keeps its original intersection point.
            if (interiorIntersection != null && exteriorIntersection == null)
            {
                var newline = LineUtils.LengthenLine(oLine, wtf * 2, wtf * 2);
                GetPlanarFaceIfLineIntersectsItsPlane(oHostElement.Document, newline, exteriorFaces, ref fexterior, ref exteriorIntersection, ref exteriorPlane);
            }
            else if (interiorIntersection == null && exteriorIntersection != null)
            {
                var newline = LineUtils.LengthenLine(oLine, wtf * 2, wtf * 2);
                GetPlanarFaceIfLineIntersectsItsPlane(oHostElement.Document, newline, interiorFaces, ref finterior, ref interiorIntersection, ref interiorPlane);
            }

            // The points and faces are written in the same exterior-then-interior order, so index
            // 0 of l matches index 0 of lFace.
            if (finterior != null && fexterior != null)
            {
                l = new List<XYZ>();
                l.Add(exteriorIntersection);
                l.Add(interiorIntersection);

                lFace = new List<Face>();
                lFace.Add(fexterior);
                lFace.Add(finterior);
                lFace = NewWallInformation.GetFacesWithReferences(oHostElement, lFace, null);
            }
        }

        /// <summary>
        /// Stops at the first face in list order whose plane the line crosses. If none is crossed,
        /// face and intersectingPlane keep their incoming values. An exception ends the search
        /// silently with whatever has been set so far.
        /// </summary>
        private static void GetPlanarFaceIfLineIntersectsItsPlane(Document doc,
            Line oLine,
            List<PlanarFace> sideFaces,
            ref PlanarFace face,
            ref XYZ intersection,
            ref Plane intersectingPlane)
        {
            try
            {
                foreach (var planarFace in sideFaces)
                {
                    GetPlanarFaceIfLineIntersectsItsPlane(doc, oLine, ref face, ref intersection, planarFace, ref intersectingPlane);
                    if (face != null) break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The test uses the unbounded plane through the face's origin with the face's normal, not
        /// the face's boundary. A crossing point outside the face's edges is therefore still
        /// accepted. The intersection output is overwritten on every attempt, including with null
        /// when there is no crossing.
        /// </summary>
        private static void GetPlanarFaceIfLineIntersectsItsPlane(Document doc,
            Line oLine,
            ref PlanarFace face,
            ref XYZ intersection,
            PlanarFace planarFace,
            ref Plane intersectingPlane)
        {
            var plane = PlaneUtils.NewPlane(doc.Application.Create, planarFace.FaceNormal, planarFace.Origin);
            intersection = IntersectionUtils.LinePlaneIntersectionRealNotProjection(plane, oLine);
            if (intersection == null)
            {
                plane = null;
                return;
            }
            // face and plane are set only on success, which is what the caller's null check on
            // face relies on to stop looping.
            intersectingPlane = plane;
            face = planarFace;
        }



        #region attributes fixed
        /// <summary>
        /// this method returns the planes vs the beam element
        /// </summary>
        /// <param name="uiApp"></param> the revit UIApplication
        /// <param name="oHostElement"></param> the host element (beam)
        /// <param name="oLine"></param> and the line
        /// <param name="intersectionPoints"></param> the insersection points on the beam
        public static void FindIntersectionDataByPlanes(
            UIApplication uiApp,
            Element oHostElement,
            Line oLine,
            ref List<XYZ> intersectionPoints)
        {
            // This overload only fills intersectionPoints. The planes and the face list computed
            // along the way are local and are dropped. Unlike the other overload, it also handles
            // structural framing and columns, selected by category rather than by type.
            Plane topPlane = null, bottomPlane = null;

            // Elements without a valid category are skipped. intersectionPoints is then left as
            // the caller passed it.
            if (oHostElement != null &&
                oHostElement.Category != null &&
                oHostElement.Category.Id != ElementId.InvalidElementId)
            {
                List<Face> lFace = null;

                if (oHostElement is Wall)
                {
                    var ho = oHostElement as HostObject;
                    FindOpeningInsertionDataForWall(oHostElement, ref lFace, oLine, ref intersectionPoints, ho, ref topPlane, ref bottomPlane);
                }
                else if (oHostElement is CeilingAndFloor || oHostElement is Floor)
                {
                    var ho = oHostElement as HostObject;
                    FindOpeningInsertionDataForCeilingOrFloor(oHostElement, ref lFace, oLine, ref intersectionPoints, ho, ref topPlane, ref bottomPlane);
                }
                else if (
                    oHostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming ||
                    oHostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
                {
                    CalculateIntersectionsAndPlanesForStructuralFramingElementByLine(uiApp, oHostElement, oLine, ref intersectionPoints, ref topPlane, ref bottomPlane);
                }
            }
        }

        /// <summary>
        /// calculates the planes for the structural framing element
        /// </summary>
        /// <param name="uiApp"></param> the ui application
        /// <param name="structuralElement"></param> the structural element
        /// <param name="oLine"></param> the line
        /// <param name="intersectionPoints"></param> the intersection points
        public static void CalculateIntersectionsAndPlanesForStructuralFramingElementByLine(
            UIApplication uiApp,
            Element structuralElement,
            Line oLine,
            ref List<XYZ> intersectionPoints,
            ref Plane topPlane,
            ref Plane bottomPlane)
        {
            // intersectionPoints is replaced with a new empty list before any work, so the
            // caller's previous list is discarded even if the beam lookup later fails.
            intersectionPoints = new List<XYZ>();
            try
            {
                List<Tuple<Face, Transform>> lFace = new List<Tuple<Face, Transform>>();
                BeamUtils.GetOuterIntersectionDataFromBeam(
                    uiApp,
                    structuralElement,
                    oLine,
                    ref intersectionPoints,
                    ref lFace);
                // Planes are built only when the beam lookup returns exactly two points and two
                // faces.
                if (intersectionPoints != null && intersectionPoints.Count == 2 &&
                    lFace != null && lFace.Count == 2)
                {
                    XYZ originTop = null, originBottom = null, insertionFaceNormal = null;
                    ExtractTopBottomFacesForPlaneCreation(lFace, ref originTop, ref originBottom, ref insertionFaceNormal);
                    if (originBottom != null && insertionFaceNormal != null)
                    {
                        // Both planes share the normal taken from the first face. They are created
                        // through the active UI document's application, not through the element's
                        // own document.
                        topPlane = uiApp.ActiveUIDocument.Document.Application.Create.NewPlane(insertionFaceNormal, originTop);
                        bottomPlane = uiApp.ActiveUIDocument.Document.Application.Create.NewPlane(insertionFaceNormal, originBottom);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// extracts faces for later creation of the top and bottom plane of a structural element
        /// </summary>
        /// <param name="lFace"></param> the faces
        /// <param name="originTop"></param> the top origin
        /// <param name="originBottom"></param> the bottom origin
        /// <param name="insertionFaceNormal"></param>> the normal for the inserted opening
        public static void ExtractTopBottomFacesForPlaneCreation(
            List<Tuple<Face, Transform>> lFace,
            ref XYZ originTop,
            ref XYZ originBottom,
            ref XYZ insertionFaceNormal)
        {
            try
            {
                // Only planar and cylindrical faces are handled. For any other face type the
                // matching outputs stay as the caller passed them. The first face supplies both
                // the normal and the top origin, and the second face supplies only the bottom
                // origin.
                var p = lFace[0].Item1 as PlanarFace;
                var p1 = lFace[1].Item1 as PlanarFace;

                var c = lFace[0].Item1 as CylindricalFace;
                var c1 = lFace[1].Item1 as CylindricalFace;

                if (p != null || c != null)
                {
                    // A cylindrical face's normal is evaluated at parameter (0,0) via new UV(), so
                    // it is the normal at that one spot on the surface.
                    insertionFaceNormal = p != null ? p.FaceNormal : c.ComputeNormal(new UV());
                    if (lFace[0].Item2 != null)
                    {
                        // The normal is moved with OfVector, which applies the transform's
                        // rotation but not its translation.
                        insertionFaceNormal = lFace[0].Item2.OfVector(insertionFaceNormal);
                    }

                    originTop = p != null ? p.Origin : c.Origin;
                    originTop = lFace[0].Item2 == null ? originTop : lFace[0].Item2.OfPoint(originTop);
                }
                if (p1 != null || c1 != null)
                {
                    originBottom = p1 != null ? p1.Origin : c1.Origin;
                    // The bottom origin is transformed with the first tuple's Transform, the same
                    // one used for the top origin. The second tuple's Transform is not read.
                    originBottom = lFace[0].Item2 == null ? originBottom : lFace[0].Item2.OfPoint(originBottom);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// this method get the rotate angle for a family given
        /// </summary>
        /// <param name="mepWH"></param> the wh vectors
        /// <param name="oFamilyInstance"></param> the family
        /// <returns></returns>
        public static double GetFamilyRotateAngle(MepCurveWHVectors mepWH, FamilyInstance oFamilyInstance)
        {
            // Any exception, including a null mepWH, yields 0 so the family is left unrotated.
            try
            {
                return GetFamilyRotateAngle(mepWH.WidthVector, oFamilyInstance);
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// Angles in radians used by GetFamilyRotateAngle to fold the result into a small signed
        /// range.
        /// </summary>
        const double angle0 = 0;
        const double angle90 = Math.PI / 2;
        const double angle180 = Math.PI;
        const double angle360 = 2 * Math.PI;
        /// <summary>
        /// this method get the rotate angle for a family given
        /// </summary>
        /// <param name="heightVector"></param> the wh vector
        /// <param name="oFamilyInstance"></param> the family
        /// <returns></returns>
        public static double GetFamilyRotateAngle(XYZ heightVector, FamilyInstance oFamilyInstance)
        {
            // Both orientation vectors and the target vector are compared after GetXYZWithZ(0), so
            // only their plan directions count. AngleTo gives an unsigned angle between 0 and pi.
            // The facing angle is used to choose the direction of rotation. Example: hand at 0 and
            // facing at 90 degrees gives 360 - 0 = 360, then -(180 - 360) = 180, which is then
            // snapped to 0.
            var retval = 0d;
            try
            {
                retval = oFamilyInstance.HandOrientation.GetXYZWithZ(0).AngleTo(heightVector.GetXYZWithZ(0));
                var angle = oFamilyInstance.FacingOrientation.GetXYZWithZ(0).AngleTo(heightVector.GetXYZWithZ(0));
                // Facing within 90 degrees of the target: the hand angle is turned into its
                // complement to a full turn. Example: hand angle 30 degrees becomes 330.
                if (angle <= angle90)
                {
                    retval = angle360 - retval;
                }

                // Angles above 90 degrees are shifted by a half turn. Example: hand 120 degrees
                // with facing 150 degrees skips the previous step and becomes -(180 - 120) = -60
                // degrees.
                if (retval > angle90)
                {
                    retval = -(angle180 - retval);
                }
                // A full or half turn is treated as no rotation, using DoubleUtilities' tolerance
                // rather than exact equality.
                if (DoubleUtilities.IsDoublesEqual(angle360, retval) || DoubleUtilities.IsDoublesEqual(angle180, retval))
                {
                    retval = angle0;
                }
            }
            catch
            {
            }
            return retval;
        }

        /// <summary>
        /// gets the point and face for a roof floor element
        /// </summary>
        /// <param name="lFace"></param>
        /// <param name="l"></param>
        /// <param name="pTmp"></param>
        /// <returns></returns>
        public static Face GetPointAndFaceForRoofFloor(List<Face> lFace, List<XYZ> l, ref XYZ pTmp)
        {
            // Picks the higher of the first two points by Z and the face at the same index. On
            // equal Z the first pair wins. If the second point is higher but there is only one
            // face, the first face is returned with the second point. There is no exception
            // handling here: fewer than two points or an empty face list throws to the caller.
            var oFace = lFace[0];
            if (l[0].Z >= l[1].Z)
            {
                pTmp = l[0];
            }
            else
            {
                pTmp = l[1];
                if (lFace.Count > 1)
                {
                    oFace = lFace[1];
                }
            }
            return oFace;
        }

        /// <summary>
        /// this method ges the opening dim and set's it params
        /// </summary>
        /// <param name="Main"></param> the PelreLiaCutElement
        /// <param name="oFamilyInstance"></param> the FamilyInstance
        /// <param name="_object_width"></param> the opening width
        /// <param name="_object_height"></param> the opening height
        /// <param name="_horizontal_delta"></param> the horizontal delta
        /// <param name="_vertical_delta"></param> the vertical delta
        /// <param name="_wallThickness"></param> the host thickness
        public static void SetOpeningDimmensionsAndParametersPro(
            Op.Serialization.PelreLiaCutElement Main,
            FamilyInstance oFamilyInstance,
            double _object_width,
            double _object_height,
            double _horizontal_delta,
            double _vertical_d,
            double _wallThickness)
        {
            // CurrentElementForm decides which family parameters are written, and ElementForm is
            // the shape of the cut element itself. Sizes are enlarged for a slanted passage: each
            // side becomes sqrt(side^2 + (side*delta/thickness)^2), doubled, plus the delta. A
            // zero thickness makes that division give infinity or NaN rather than throwing. Any
            // exception stops the remaining parameter writes without a message.
            try
            {
                switch (Main.CurrentElementForm)
                {
                    case Op.Serialization.CORvtCutElementForm.Rectangle:
                        {
                            // A round element inserted as a rectangular opening uses its height
                            // for both sides, giving a square.
                            if (Main.ElementForm == Op.Serialization.CORvtCutElementForm.Cylinder)
                            {
                                _object_width = _object_height;
                            }

                            // Example: width 1, horizontal delta 0.5, thickness 1 gives delta 0.5
                            // and width sqrt(1 + 0.25) ≈ 1.118. The b parameter below then becomes
                            // 2*1.118 + 0.5 ≈ 2.736.
                            var delta = _object_width * _horizontal_delta / _wallThickness;

                            var width = Math.Sqrt(Math.Pow(_object_width, 2) + Math.Pow(delta, 2));

                            var height = 0d;
                            var xyz_2 = _object_height * _vertical_d / _wallThickness;
                            // Vertical deltas up to 0.01 are ignored and the plain height is used.
                            // Horizontal has no such threshold, but a zero delta gives the plain
                            // width anyway.
                            if (_vertical_d > 0.01)
                            {
                                height = Math.Sqrt(Math.Pow(_object_height, 2) + Math.Pow(xyz_2, 2));
                            }
                            else
                            {
                                height = _object_height;
                            }

                            // The cut offset is found through the multi-language lookup, while b
                            // and h below use the plain parameter lookup. Each is written only
                            // when its storage type is Double.
                            var oFamilyParam = ParameterUtils.GetMultiLanguageParameter(oFamilyInstance, GlobalParametersOpenings.ParameterName_CutOffset);
                            if (oFamilyParam != null && oFamilyParam.StorageType == StorageType.Double)
                            {
                                oFamilyParam.Set(Main.Offset);
                            }

                            oFamilyParam = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.b_ParameterName);
                            if (oFamilyParam != null && oFamilyParam.StorageType == StorageType.Double)
                            {
                                var value = 0d;
                                value = width * 2 + _horizontal_delta;
                                oFamilyParam.Set(value);
                                // InsertedDimentions is created only when needed. In the rectangle
                                // case Dim2 records the written b value and Dim1 the written h
                                // value.
                                if (Main.InsertedDimentions == null)
                                {
                                    Main.InsertedDimentions = new Op.Serialization.PelreLiaOpeningDimentions();
                                }
                                Main.InsertedDimentions.Dim2 = value;
                            }

                            oFamilyParam = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.h_ParameterName);
                            if (oFamilyParam != null)
                            {
                                var value = 0d;
                                if (oFamilyParam.StorageType == StorageType.Double)
                                {
                                    value = height * 2 + _vertical_d;
                                    oFamilyParam.Set(value);
                                    if (Main.InsertedDimentions == null)
                                    {
                                        Main.InsertedDimentions = new Op.Serialization.PelreLiaOpeningDimentions();
                                    }
                                    Main.InsertedDimentions.Dim1 = value;
                                }
                            }

                            // The depth is set to the host thickness without the storage-type
                            // check used for the other parameters.
                            oFamilyParam = ParameterUtils.GetMultiLanguageParameter(oFamilyInstance, GlobalParametersOpenings.ParameterName_Depth);
                            if (oFamilyParam != null)
                            {
                                oFamilyParam.Set(_wallThickness);
                            }
                        }
                        break;
                    // Round opening. The offset and depth are written as in the rectangle case,
                    // and the diameter goes into the D parameter and into InsertedDimentions.Dim1.
                    case Op.Serialization.CORvtCutElementForm.Cylinder:
                        var oFamilyParamTemp = ParameterUtils.GetMultiLanguageParameter(oFamilyInstance, GlobalParametersOpenings.ParameterName_CutOffset);
                        if (oFamilyParamTemp != null && oFamilyParamTemp.StorageType == StorageType.Double)
                        {
                            oFamilyParamTemp.Set(Main.Offset);
                        }

                        oFamilyParamTemp = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.D_ParameterName);
                        if (oFamilyParamTemp != null && oFamilyParamTemp.StorageType == StorageType.Double)
                        {
                            double w, h;
                            GetWHRecalculated(_object_width, _object_height, _horizontal_delta, _vertical_d, _wallThickness, out w, out h);
                            if (Main.ElementForm == Op.Serialization.CORvtCutElementForm.Rectangle)
                            {
                                // A rectangular element gets a circle covering the offset-enlarged
                                // rectangle: the diagonal, minus twice the offset. Example: w 3, h
                                // 4, offset 0 gives D 5. With offset 0.5 it is sqrt(16 + 25) - 1 ≈
                                // 5.403.
                                var D = Math.Sqrt(Math.Pow(w + Main.Offset * 2, 2) + Math.Pow(h + Main.Offset * 2, 2));
                                D = D - Main.Offset * 2;
                                oFamilyParamTemp.Set(D);
                                if (Main.InsertedDimentions == null)
                                {
                                    Main.InsertedDimentions = new Op.Serialization.PelreLiaOpeningDimentions();
                                }
                                Main.InsertedDimentions.Dim1 = D;
                            }
                            else
                            {
                                var D = Main.Dimentions.Dim1;
                                // A round element uses the larger recalculated side as its
                                // diameter. The value read from Dimentions.Dim1 on the line above
                                // is replaced here.
                                D = Math.Max(w, h);
                                oFamilyParamTemp.Set(D);
                                if (Main.InsertedDimentions == null)
                                {
                                    Main.InsertedDimentions = new Op.Serialization.PelreLiaOpeningDimentions();
                                }
                                Main.InsertedDimentions.Dim1 = D;
                            }
                        }

                        oFamilyParamTemp = ParameterUtils.GetMultiLanguageParameter(oFamilyInstance, GlobalParametersOpenings.ParameterName_Depth);
                        if (oFamilyParamTemp != null)
                        {
                            oFamilyParamTemp.Set(_wallThickness);
                        }
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gives the same enlarged sizes as the rectangle branch of
        /// SetOpeningDimmensionsAndParametersPro, already doubled and with the deltas added.
        /// Example: width 1, height 1, horizontal delta 0.5, vertical delta 0, thickness 1 gives
        /// width ≈ 2.736 and height 2.
        /// </summary>
        public static void GetWHRecalculated(
            double _object_width,
            double _object_height,
            double _horizontal_delta,
            double _vertical_d,
            double _wallThickness,
            out double width,
            out double height)
        {
            var delta = _object_width * _horizontal_delta / _wallThickness;

            var w = Math.Sqrt(Math.Pow(_object_width, 2) + Math.Pow(delta, 2));

            double h = 0;
            {
                var xyz_2 = _object_height * _vertical_d / _wallThickness;
                // The same 0.01 threshold as in the setter keeps both calculations consistent.
                if (_vertical_d > 0.01)
                {
                    h = Math.Sqrt(Math.Pow(_object_height, 2) + Math.Pow(xyz_2, 2));
                }
                else
                {
                    h = _object_height;
                }
            }
            width = w * 2 + _horizontal_delta;
            height = h * 2 + _vertical_d;
        }
        #endregion

        /// <summary>
        /// A minimum equal to zero within DoubleUtilities' tolerance disables its check. Rectangles
        /// compare Dim2 with MinWidth and Dim1 with MinHeight. Every other form compares Dim1 with
        /// MinDiameter. Any exception, such as missing Dimentions, counts as valid and returns
        /// true.
        /// </summary>
        internal static bool IsDimensionsValid(Op.Serialization.PelreLiaElementPair oElementPair, double MinWidth, double MinHeight, double MinDiameter)
        {
            try
            {
                if (oElementPair.Main.ElementForm == Op.Serialization.CORvtCutElementForm.Rectangle)
                {
                    if (!DoubleUtilities.IsDoublesEqual(MinWidth, 0) && oElementPair.Main.Dimentions.Dim2 < MinWidth)
                    {
                        return false;
                    }
                    else if (!DoubleUtilities.IsDoublesEqual(MinHeight, 0))
                    {
                        if (oElementPair.Main.Dimentions.Dim1 < MinHeight)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (!DoubleUtilities.IsDoublesEqual(MinDiameter, 0) && oElementPair.Main.Dimentions.Dim1 < MinDiameter)
                    {
                        return false;
                    }
                }
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// this method calculates the outer intersection points (from the outer side) with the provided faces, planes and precalculated faces and planes for column hosts
        /// </summary>
        /// <param name="beam"></param> the beam
        /// <param name="outerIntersectionPoints"></param> the outer points
        /// <param name="outerFaces"></param> the outer faces
        /// <param name="precalculatedFacesWithPlanes"></param> the precalcualted faces
        public static void GetOuterIntersectionDataFromBeamByColumn(
            UIApplication uiApp,
            Element beam,
            Line oLine,
            ref List<XYZ> outerIntersectionPoints,
            ref List<Tuple<Face, Transform>> outerFaces,
            ref List<PointAndFace> precalculatedFacesWithPlanes)
        {
            // Finds the two outermost parallel planar beam faces that the extended line crosses.
            // Outputs are replaced only when such a pair is found. Otherwise
            // outerIntersectionPoints and outerFaces keep the caller's values.
            // precalculatedFacesWithPlanes is always reset at the start.
            try
            {
                precalculatedFacesWithPlanes = new List<PointAndFace>(2);
                XYZ sideVectorFirst = null, sideVectorSecond = null;
                BeamUtils.GetSideVectors(beam, ref sideVectorFirst, ref sideVectorSecond);
                if (sideVectorFirst != null && sideVectorSecond != null)
                {
                    var lineVector = oLine.GetVectorOfCurveByToPositiveDirection();
                    // Chooses which of the beam's two side directions the faces should face, from
                    // how closely each matches the line direction.
                    var desiredFaceVector = FindDesiredFaceVector(beam, sideVectorFirst, sideVectorSecond, lineVector);

                    if (desiredFaceVector != null)
                    {
                        var beamFaces = beam.GetFacesAll();
                        if (!beamFaces.IsNullOrEmptyIList())
                        {
                            // RemoveAll changes the list returned by GetFacesAll. Zero-area faces
                            // and non-planar faces are dropped, which makes the PlanarFace cast in
                            // the filter below valid.
                            beamFaces.RemoveAll(x => DoubleUtilities.IsDoublesEqual(x.Area, 0) || !(x is PlanarFace));
                            if (!beamFaces.IsNullOrEmptyIList())
                            {
                                var beamFacesByVector = beamFaces.FindAll(x =>
                                    VectorUtils.AreParallel((x as PlanarFace).FaceNormal, desiredFaceVector)
                                    );
                                // If no face is parallel to the desired vector, every remaining
                                // planar face is used instead of giving up.
                                if (beamFacesByVector.IsNullOrEmptyIList())
                                {
                                    beamFacesByVector = beamFaces;
                                }
                                if (!beamFacesByVector.IsNullOrEmptyIList() && beamFacesByVector.Count > 0)
                                {
                                    // The same element geometry transform is attached to both
                                    // output faces.
                                    var one = GalleTor.Geometry.GeometryObjectUtils.GetTransformFromElementGeometry(uiApp.Application, beam);
                                    var facesWithIntersectionPointsByPlane = CollectIntersectionDataForFacesByTheirPlanes(uiApp, beamFacesByVector, oLine, one);
                                    if (!facesWithIntersectionPointsByPlane.IsNullOrEmptyIList())
                                    {
                                        // Looks for the pair of faces with parallel normals whose
                                        // intersection points are furthest apart. The distance is
                                        // from the first face's point to its projection on the
                                        // other face's plane, which is the gap between the two
                                        // planes. Example: side faces at y = 0 and y = 0.3 give a
                                        // distance of 0.3.
                                        double maxDistance = double.MinValue;
                                        Face face1 = null; XYZ point1 = null;
                                        Face face2 = null; XYZ point2 = null;

                                        var indexesExtracted = new List<int>();
                                        for (int i = 0; i < facesWithIntersectionPointsByPlane.Count; i++)
                                        {
                                            try
                                            {
                                                // Each index opens a search only once, and a j that
                                                // has been chosen as a partner is never examined
                                                // again, either as a partner or as a starting face.
                                                if (!indexesExtracted.Any(x => x == i))
                                                {
                                                    indexesExtracted.Add(i);
                                                    for (int j = 0; j < facesWithIntersectionPointsByPlane.Count; j++)
                                                    {
                                                        try
                                                        {
                                                            if (indexesExtracted.Any(x => x == j))
                                                            {
                                                                continue;
                                                            }

                                                            if (VectorUtils.AreParallel(
                                                                facesWithIntersectionPointsByPlane[i].Normal,
                                                                facesWithIntersectionPointsByPlane[j].Normal))
                                                            {
                                                                var projectedPoint = facesWithIntersectionPointsByPlane[j].Plane.PointProjectionOnPlane(
                                                                    facesWithIntersectionPointsByPlane[i].Point);

                                                                if (
                                                                        projectedPoint != null &&
                                                                        projectedPoint.DistanceTo(facesWithIntersectionPointsByPlane[i].Point) > maxDistance
                                                                    )
                                                                {
                                                                    indexesExtracted.Add(j);
                                                                    // Each new best pair is inserted at positions 0 and
                                                                    // 1, pushing earlier candidates further down. Only
                                                                    // the first two entries describe the chosen pair.
                                                                    precalculatedFacesWithPlanes.Insert(0, facesWithIntersectionPointsByPlane[i]);
                                                                    precalculatedFacesWithPlanes.Insert(1, facesWithIntersectionPointsByPlane[j]);

                                                                    maxDistance = projectedPoint.DistanceTo(facesWithIntersectionPointsByPlane[i].Point);

                                                                    face1 = facesWithIntersectionPointsByPlane[i].Face;
                                                                    point1 = facesWithIntersectionPointsByPlane[i].Point;

                                                                    face2 = facesWithIntersectionPointsByPlane[j].Face;
                                                                    point2 = facesWithIntersectionPointsByPlane[j].Point;
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        // All four values are set together when a pair is
                                        // accepted, so this check only fails when no pair was
                                        // accepted.
                                        if (face1 != null && point1 != null &&
                                            face2 != null && point2 != null)
                                        {
                                            outerIntersectionPoints = new List<XYZ>()
                                    {
                                        point1, point2
                                    };

                                            outerFaces = new List<Tuple<Face, Transform>>();
                                            outerFaces.Add(new Tuple<Face, Transform>(face1, one));
                                            outerFaces.Add(new Tuple<Face, Transform>(face2, one));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// finds the desired face vector
        /// </summary>
        /// <param name="sideVector0"></param> the first vector
        /// <param name="sideVector1"></param> the second vector
        /// <param name="lineVector"></param> the provided line vector
        /// <returns></returns>  
        internal static XYZ FindDesiredFaceVector(Element beam, XYZ sideVector0, XYZ sideVector1, XYZ lineVector)
        {
            // A side vector parallel to the line is taken directly. Otherwise the one whose cross
            // product with the line is shorter wins. For unit vectors that length is the sine of
            // the angle, so the side direction closer to the line or its opposite is chosen. Equal
            // lengths choose sideVector1. An exception returns null.
            XYZ retval = null;
            try
            {
                if (lineVector.AreParallel(sideVector0))
                {
                    retval = sideVector0;
                }
                else if (lineVector.AreParallel(sideVector1))
                {
                    retval = sideVector1;
                }
                else
                {
                    var cp0 = lineVector.GetCrossProduct(sideVector0);
                    var cp1 = lineVector.GetCrossProduct(sideVector1);
                    if (cp0.GetLength() < cp1.GetLength())
                    {
                        retval = sideVector0;
                    }
                    else
                    {
                        retval = sideVector1;
                    }
                }
            }
            catch
            {
            }
            return retval;
        }

        /// <summary>
        /// collects intersection data for faces by their planes
        /// </summary>
        /// <param name="uiApp"></param> the ui application
        /// <param name="beamFaces"></param> the beam faces
        /// <param name="oLine"></param> the line
        /// <param name="beamTransform"></param> the beam transform
        public static List<PointAndFace> CollectIntersectionDataForFacesByTheirPlanes(
            UIApplication uiApp,
            List<Face> beamFaces,
            Line oLine,
            Transform beamTransform)
        {
            // For each planar face, the line, lengthened by 100 at both ends, is intersected with
            // the face's unbounded plane. Only points that lie on the lengthened line are kept.
            // The face's own boundary is not checked. Non-planar faces and faces that throw are
            // skipped, and the order of results follows beamFaces.
            var retval = new List<PointAndFace>();
            try
            {
                for (int i = 0; i < beamFaces.Count; i++)
                {
                    try
                    {
                        #region attributes fixed
                        var face = beamFaces[i] as PlanarFace;
                        if (face != null)
                        {
                            // The lengthened line lets the planes of faces beyond the original
                            // segment's ends still be reached.
                            var scaledLine = LineUtils.LengthenLine(oLine, 100, 100);
                            var normal = face.FaceNormal;
                            var origin = face.Origin;
                            var plane = PlaneUtils.NewPlane(uiApp.Application.Create, normal, origin);
                            if (plane != null)
                            {
                                var point = plane.LinePlaneIntersection(scaledLine);
                                // IsOnCurve discards plane hits that fall outside the lengthened
                                // segment.
                                if (point != null && CurveUtils.IsOnCurve(scaledLine, point))
                                {
                                    retval.Add(
                                        new PointAndFace()
                                    {
                                        Face = face,
                                        Point = point,
                                        Normal = normal,
                                        Origin = origin,
                                        Plane = plane
                                    });
                                }
                            }
                        }
                        #endregion
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return retval;
        }
    }
}
