/*
 * Extracts the outline of a Revit host element or face as a CurveArray, merges straight edge
 * segments that continue one another, and splits an outline into top, bottom, left and right
 * curves. The HostObject entry points delete inserts and clear wall sweeps and reveals inside a
 * SubTransaction, read the face, then roll the changes back. GetProfiles or FillProfile collect
 * the chosen edge loop. IsCurveArrayRectangleAndJoinSegments then orders the lines through
 * ProceedLinesData and merges them with JoinProfileLines. The other helpers find the highest
 * points, average points and sort curves into a ProfileCurveModel. Most failures are swallowed, so
 * callers get an empty or partly filled result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.Geometry.Comparers;
using GalleTor.Utilities;
using Autodesk.Revit.DB;

using static GalleTor.Geometry.CurveUtils;
using static GalleTor.Geometry.LineUtils;
using static GalleTor.Geometry.VectorUtils;
using static GalleTor.Geometry.CurveArrayUtils;

namespace GalleTor.Revit.Extentions.Calculate.Profile
{
    /// <summary>
    /// Has no fields and only static methods, so the methods share no state. Results pass from one
    /// method to the next only through arguments and return values.
    /// </summary>
    public class BaseProfileManager
    {
        /// <summary>
        /// Returns the host's outline with its inserts and sweeps removed. The document is changed
        /// only inside a SubTransaction that is rolled back, so the element is restored afterwards.
        /// Any failure yields whatever curves were collected before it, or an empty array.
        /// </summary>
        public static CurveArray CalculateProfile(HostObject hostObject)
        {
            var profile = new CurveArray();
            try
            {
                // The four flags ask for rectangular openings, shadows, embedded walls and shared
                // embedded inserts. All of these are deleted below so that none of them cuts the
                // face that is read.
                var inserts = hostObject.FindInserts(true, true, true, true);
                var posssibleCurveArray = new CurveArray();
                // A SubTransaction can only start inside an open Transaction. Without one, Start
                // throws, and the outer catch returns the empty profile.
                var subtran = new SubTransaction(hostObject.Document);
                subtran.Start();
                try
                {
                    foreach (var id in inserts)
                    {
                        var el = CollectorUtils.GetElement(hostObject.Document, id);
                        // Deleting the inserts is undone by the rollback below, so the elements
                        // exist again once the method returns.
                        el.DeleteElement();
                    }
                    try
                    {
                        var hostObjectAttributes = hostObject.GetObjectTypeAsElement(null) as HostObjAttributes;
                        var compStructure = CompoundStructureLayerUtils.GetCompoundStructure(hostObjectAttributes);
                        // Sweeps and reveals are cleared only on vertically compound structures.
                        // Any failure here is ignored so that the profile can still be read with
                        // them in place.
                        if (compStructure != null && compStructure.IsVerticallyCompound)
                        {
                            compStructure.ClearWallSweeps(WallSweepType.Sweep);
                            compStructure.ClearWallSweeps(WallSweepType.Reveal);
                            hostObjectAttributes.SetCompoundStructure(compStructure);
                        }
                    }
                    catch { }
                    // The geometry must be regenerated after the deletions. Otherwise
                    // GetFaceForOpeningAnalysis would still return a face that includes the
                    // inserts and sweeps.
                    hostObject.Document.RegenerateDocument();
                    var geometryObject = hostObject.GetFaceForOpeningAnalysis();
                    GetProfiles(geometryObject, profile, posssibleCurveArray);
                    // The status is checked so that RollBack is only called while the
                    // subtransaction is still in the Started state.
                    if (subtran.GetStatus() == TransactionStatus.Started)
                        subtran.RollBack();

                    // Regenerating after the rollback brings the cached geometry back in line with
                    // the restored elements.
                    hostObject.Document.RegenerateDocument();
                }
                catch (Exception)
                {
                    // Curves that GetProfiles appended before the failure stay in both arrays and
                    // still go through GetProfile below.
                    subtran.RollBack();
                    hostObject.Document.RegenerateDocument();
                }

                // Runs outside the subtransaction because it only works on curves already copied
                // from the face.
                profile = GetProfile(posssibleCurveArray, profile);
            }
            catch
            { }
            return profile;
        }
        /// <summary>
        /// Same result as the HostObject overload, but the face is given directly, so no document
        /// changes or regeneration happen.
        /// </summary>
        public static CurveArray CalculateProfile(GeometryObject faceForAnalysis)
        {
            CurveArray outProfile = new CurveArray();

            try
            {
                var posssibleCurveArray = new CurveArray();

                try
                {
                    GetProfiles(faceForAnalysis, outProfile, posssibleCurveArray);
                }
                catch { }

                outProfile = GetProfile(posssibleCurveArray, outProfile);
            }
            catch
            { }
            return outProfile;
        }

        /// <summary>
        /// Returns the joined curves whenever joining produces any, even when there are not exactly
        /// four. The raw edge curves in profile survive only when joining yields nothing, for
        /// example with fewer than three input curves or no straight lines among them.
        /// </summary>
        private static CurveArray GetProfile(CurveArray posssibleCurveArray, CurveArray profile)
        {
            var rectangleCurveArray = new CurveArray();
            if (IsCurveArrayRectangleAndJoinSegments(ref posssibleCurveArray, out rectangleCurveArray))
            {
                profile = rectangleCurveArray;
            }

            // This test alone decides the result, because a true return from the call above
            // already implies a size of four.
            if (rectangleCurveArray.Size > 0)
            {
                profile = rectangleCurveArray;
            }

            return profile;
        }

        /// <summary>
        /// Appends the curves of the loop chosen by GetLongestEdgeLoop to both arrays. Only planar
        /// and cylindrical faces are read; any other geometry leaves both arrays unchanged.
        /// </summary>
        private static void GetProfiles(GeometryObject geometryObject, CurveArray profile,
            CurveArray posssibleCurveArray)
        {
            if (geometryObject is PlanarFace)
            {
                var pf = geometryObject as PlanarFace;

                if (pf.EdgeLoops == null || pf.EdgeLoops.IsEmpty) return;

                var edges = pf.EdgeLoops.GetLongestEdgeLoop();

                foreach (Edge ce in edges)
                {
                    profile.Append(ce.AsCurve());
                    // AsCurve is called once for each array, so the two arrays do not share curve
                    // instances.
                    posssibleCurveArray.Append(ce.AsCurve());
                }
            }
            else if (geometryObject is CylindricalFace)
            {
                // Edges of a cylindrical face can be arcs. They end up in profile, but the Line
                // cast in IsCurveArrayRectangleAndJoinSegments drops them from the joining step.
                var cf = geometryObject as CylindricalFace;
                if (cf.EdgeLoops != null && !cf.EdgeLoops.IsEmpty)
                {
                    var edges = cf.EdgeLoops.GetLongestEdgeLoop();
                    foreach (Edge ce in edges)
                    {
                        profile.Append(ce.AsCurve());
                        posssibleCurveArray.Append(ce.AsCurve());
                    }
                }
            }
        }


        /// <summary>
        /// Same steps as CalculateProfile(HostObject), except that inserts are not deleted, so the
        /// face is read with its openings in place. Only sweeps and reveals are removed, and that
        /// change is rolled back afterwards.
        /// </summary>
        public static CurveArray CalculateProfileWithOpenings(HostObject hostObject)
        {
            var profile = new CurveArray();
            try
            {
                var posssibleCurveArray = new CurveArray();
                var subtran = new SubTransaction(hostObject.Document);
                subtran.Start();
                try
                {
                    try
                    {
                        var hostObjectAttributes = hostObject.GetObjectTypeAsElement(null) as HostObjAttributes;
                        var compStructure = CompoundStructureLayerUtils.GetCompoundStructure(hostObjectAttributes);
                        if (compStructure != null && compStructure.IsVerticallyCompound)
                        {
                            compStructure.ClearWallSweeps(WallSweepType.Sweep);
                            compStructure.ClearWallSweeps(WallSweepType.Reveal);
                            hostObjectAttributes.SetCompoundStructure(compStructure);
                        }
                    }
                    catch { }

                    // Regenerate is required so that the cleared sweeps and reveals are reflected
                    // in the face read next.
                    hostObject.Document.Regenerate();

                    var geometryObject = hostObject.GetFaceForOpeningAnalysis();
                    FillProfile(profile, posssibleCurveArray, geometryObject);
                    if (subtran.GetStatus() == TransactionStatus.Started)
                        subtran.RollBack();

                    hostObject.Document.Regenerate();
                }
                catch (Exception)
                {
                    subtran.RollBack();
                    hostObject.Document.Regenerate();
                }

                // Same replacement rule as GetProfile: any non-empty joined array replaces the raw
                // edge curves.
                var rectangleCurveArray = new CurveArray();
                if (IsCurveArrayRectangleAndJoinSegments(ref posssibleCurveArray, out rectangleCurveArray))
                {
                    profile = rectangleCurveArray;
                }

                if (rectangleCurveArray.Size > 0)
                {
                    profile = rectangleCurveArray;
                }
            }
            catch
            { }
            return profile;
        }
        /// <summary>
        /// Reads the face passed in without touching the document. The result follows the same
        /// joining rule as the other entry points.
        /// </summary>
        public static CurveArray CalculateProfileFromFace(Face face)
        {
            CurveArray profile = new CurveArray();

            try
            {
                var posssibleCurveArray = new CurveArray();

                FillProfile(profile, posssibleCurveArray, face);

                var rectangleCurveArray = new CurveArray();
                if (IsCurveArrayRectangleAndJoinSegments(ref posssibleCurveArray, out rectangleCurveArray))
                {
                    profile = rectangleCurveArray;
                }

                if (rectangleCurveArray.Size > 0)
                {
                    profile = rectangleCurveArray;
                }
            }
            catch
            { }
            return profile;
        }

        /// <summary>
        /// Returns every edge loop of the face except the one with the greatest total length, which
        /// is taken to be the outer boundary. Each remaining loop made only of lines is replaced by
        /// its joined segments. Faces other than planar or cylindrical give an empty list.
        /// </summary>
        public static List<List<Curve>> CalculateInnerLoopsFromFace(Face face)
        {
            List<List<Curve>> result = new List<List<Curve>>();

            try
            {
                var posssibleCurveArray = new CurveArray();

                if (face is PlanarFace)
                {
                    var pf = face as PlanarFace;

                    // An empty loop set returns the still-empty list before the RemoveAt below
                    // could run on it.
                    if (pf.EdgeLoops == null || pf.EdgeLoops.IsEmpty) return result;

                    foreach (EdgeArray edgesAr in pf.EdgeLoops)
                    {
                        List<Curve> curves = new List<Curve>();
                        foreach(Edge ce in edgesAr)
                        {
                            curves.Add(ce.AsCurve());
                        }
                        result.Add(curves);
                    }
                }
                else if (face is CylindricalFace)
                {
                    var cf = face as CylindricalFace;
                    if (cf.EdgeLoops != null && !cf.EdgeLoops.IsEmpty)
                    {
                        foreach (EdgeArray edgesAr in cf.EdgeLoops)
                        {
                            List<Curve> curves = new List<Curve>();
                            foreach (Edge ce in edgesAr)
                            {
                                curves.Add(ce.AsCurve());
                            }
                            result.Add(curves);
                        }
                    }
                }

                // Sorts loops by total length in ascending order. For example, loops of length 40,
                // 12 and 8 become 8, 12, 40, and the 40 loop is removed next. OrderBy is stable,
                // so when two loops tie for the longest, the one that came later in the face's
                // loop order is the one removed.
                result = result.OrderBy(x => x.Sum( y => y.ApproximateLength) ).ToList();
                // With no loops collected, the index is -1 and RemoveAt throws. The outer catch
                // then returns the empty list.
                result.RemoveAt((result.Count - 1));

                for(int x = 0; x < result.Count; x++)
                {
                    var curves = result[x];
                    var rectangleCurveArray = new CurveArray();
                    try
                    {
                        // Cast throws if any curve in the loop is not a Line, such as an arc. That
                        // loop is then kept as its raw edge curves.
                        var profileLines = curves.Cast<Line>().ToList();
                        if (IsCurveArrayRectangleAndJoinSegments(profileLines, out rectangleCurveArray))
                        {
                            result[x] = rectangleCurveArray.ToList();
                        }

                        if (rectangleCurveArray.Size > 0)
                        {
                            result[x] = rectangleCurveArray.ToList();
                        }
                    }
                    catch
                    { }
                }
            }
            catch
            { }

            return result;
        }

        /// <summary>
        /// Works the same way as GetProfiles: it appends the curves of the longest edge loop of a
        /// planar or cylindrical face to both arrays.
        /// </summary>
        private static void FillProfile(CurveArray profile, CurveArray posssibleCurveArray, GeometryObject go)
        {
            if (go is PlanarFace)
            {
                var pf = go as PlanarFace;

                if (pf.EdgeLoops == null || pf.EdgeLoops.IsEmpty) return;

                var edges = pf.EdgeLoops.GetLongestEdgeLoop();

                foreach (Edge ce in edges)
                {
                    profile.Append(ce.AsCurve());
                    posssibleCurveArray.Append(ce.AsCurve());
                }
            }
            else if (go is CylindricalFace)
            {
                var cf = go as CylindricalFace;
                if (cf.EdgeLoops != null && !cf.EdgeLoops.IsEmpty)
                {
                    var edges = cf.EdgeLoops.GetLongestEdgeLoop();
                    foreach (Edge ce in edges)
                    {
                        profile.Append(ce.AsCurve());
                        posssibleCurveArray.Append(ce.AsCurve());
                    }
                }
            }
        }

        /// <summary>
        /// "Rectangle" here only means that joining leaves exactly four segments; angles are not
        /// checked. Fewer than three lines, or null, give an empty array and false.
        /// </summary>
        public static bool IsCurveArrayRectangleAndJoinSegments(List<Line> profileLines, out CurveArray rectangularCurveArr)
        {
            rectangularCurveArr = new CurveArray();

            if (profileLines != null && profileLines.Count > 2)
            {
                IsCurveArrayRectangleAndJoinSegments(ref rectangularCurveArr, profileLines);
            }

            // The count covers all continuous chains from ProceedLinesData together. Two separate
            // chains of two segments each also give four and true.
            if (rectangularCurveArr.Size == 4) return true;

            return false;
        }

        /// <summary>
        /// Works like the List&lt;Line&gt; overload, but first keeps only the non-null curves that
        /// are Lines. The ref array itself is not modified.
        /// </summary>
        public static bool IsCurveArrayRectangleAndJoinSegments(ref CurveArray posssibleCurveArray, out CurveArray rectangularCurveArr)
        {
            rectangularCurveArr = new CurveArray();

            if (posssibleCurveArray != null && posssibleCurveArray.Size > 2)
            {
                var profileLines = new List<Line>();
                foreach (Curve curve in posssibleCurveArray)
                {
                    if (curve != null)
                    {
                        Line line = null;
                        try
                        {
                            // An explicit cast of an Arc or other non-line curve throws
                            // InvalidCastException. The catch leaves line null, so that curve is
                            // skipped.
                            line = (Line) curve;
                        }
                        catch { }
                        if (line != null)
                        {
                            profileLines.Add(line);
                        }
                    }
                }
                IsCurveArrayRectangleAndJoinSegments(ref rectangularCurveArr, profileLines);
            }

            if (rectangularCurveArr.Size == 4) return true;

            return false;
        }

        /// <summary>
        /// Writes into the array it is given rather than returning a result. Both public overloads
        /// pass in a fresh, empty array.
        /// </summary>
        private static void IsCurveArrayRectangleAndJoinSegments(ref CurveArray rectangularCurveArr, List<Line> profileLines)
        {
            
            // GetLinesContinuos returns lists of curves. Each list is joined separately below, so
            // segments are only merged with neighbours inside the same list.
            ProceedLinesData d = new ProceedLinesData(profileLines);
            var sortedCurves = d.GetLinesContinuos();

            JoinProfileLines(rectangularCurveArr, sortedCurves);
        }

        /// <summary>
        /// Appends the joined segments of every chain to the same array, in chain order.
        /// </summary>
        public static void JoinProfileLines(CurveArray rectangularCurveArr, List<List<Curve>> sortedCurves)
        {
            foreach (List<Curve> listCurve in sortedCurves)
            {
                JoinProfileLines(rectangularCurveArr, listCurve);
            }
        }

        /// <summary>
        /// Walks the curves in order and merges each one into the previous one when it starts where
        /// the previous one ends and GetVectorOfCurve gives almost equal vectors for both. For
        /// example, (0,0)-(2,0) followed by (2,0)-(4,0) becomes (0,0)-(4,0), and a following
        /// (4,0)-(4,3) is appended separately. The last and first curves of a closed loop are never
        /// compared, so a side split where the list starts stays as two pieces.
        /// </summary>
        public static void JoinProfileLines(CurveArray rectangularCurveArr, List<Curve> listCurve)
        {
            //Check if there is possible to join entities
            Curve prevC = null;
            foreach (var c in listCurve)
            {
                if (prevC == null)
                {
                    prevC = c;
                }
                else
                {
                    // Endpoints must touch in this order; a next curve that runs back toward the
                    // previous curve's end is not merged.
                    if (prevC.GetEndPoint(1).IsAlmostEqualTo(c.GetEndPoint(0)))
                    {
                        var vec = c.GetVectorOfCurve();
                        var vec_2 = prevC.GetVectorOfCurve();
                        if(vec != null && vec_2 != null && vec.IsAlmostEqualTo(vec_2))
                        {
                            // The merged line replaces prevC, so a run of several matching pieces
                            // keeps growing into one line before anything is appended.
                            var line = NewLine(prevC.GetEndPoint(0), c.GetEndPoint(1), true);
                            prevC = line;
                        }
                        else
                        {
                            rectangularCurveArr.Append(prevC);
                            prevC = c;
                        }
                    }
                    else
                    {
                        rectangularCurveArr.Append(prevC);
                        prevC = c;
                    }
                }
            }
            // Flushes the last pending curve. An empty list appends nothing.
            if (prevC != null)
                rectangularCurveArr.Append(prevC);
        }

        /// <summary>
        /// Compares only endpoints, in the same orientation. A reversed copy of a curve is not
        /// equal, while a line and an arc sharing both endpoints are.
        /// </summary>
        public static bool IsCurvesEqual(Curve curve, Curve curve_2)
        {

            if (curve.GetEndPoint(0).IsAlmostEqualTo(curve_2.GetEndPoint(0)) &&
                curve.GetEndPoint(1).IsAlmostEqualTo(curve_2.GetEndPoint(1)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the mean of the two endpoint Z values, so an arc bulging upward still averages
        /// its ends only. A null or failing curve gives 0, which cannot be told apart from a real
        /// average of 0.
        /// </summary>
        public static double AverageZOfCurve(Curve c)
        {
            try
            {
                if (c != null)
                {
                    return (c.GetEndPoint(0).Z + c.GetEndPoint(1).Z) / 2;
                }
            }
            catch
            {

            }
            return 0;
        }

        /// <summary>
        /// Tessellates every curve and returns the points that share the highest Z, rounded to five
        /// decimals. The points themselves are returned unrounded. Endpoints shared by neighbouring
        /// curves appear once per curve, so a corner at the top can be listed twice.
        /// </summary>
        public static List<XYZ> GetMaxZProfilePoints(CurveArray profile)
        {
            List<XYZ> result = new List<XYZ>();
            try
            {
                double currentMaxValue = double.MinValue;
                var pointsDict = new Dictionary<double, List<XYZ>>();
                if (profile != null)
                {
                    foreach (Curve c in profile)
                    {
                        if (c != null)
                        {
                            try
                            {
                                foreach (XYZ point in c.Tessellate())
                                {
                                    if (point != null)
                                    {
                                        try
                                        {
                                            var z = point.Z;
                                            // Rounding before the comparison groups points whose
                                            // heights differ only by floating noise beyond the
                                            // fifth decimal.
                                            z = DoubleUtilities.RoundOff(z, 5);
                                            if (z > currentMaxValue)
                                            {
                                                currentMaxValue = z;
                                                // A new key is added only when z exceeds every
                                                // earlier value, so keys grow strictly and Add does
                                                // not meet a duplicate on this path.
                                                pointsDict.Add(z, new List<XYZ>() { point });
                                            }
                                            //if maxRes =curZ set val
                                            else if (DoubleUtilities.IsDoublesEqual(z, currentMaxValue))
                                            {
                                                // Each point is wrapped in its own try, so a failed
                                                // lookup here skips only that point.
                                                pointsDict[z].Add(point);
                                            }
                                        }
                                        catch
                                        { }
                                    }
                                }
                            }
                            catch
                            { }
                        }
                    }
                    if (pointsDict.Count > 0)
                    {
                        // The last-added entry holds the highest Z, because each new key is larger
                        // than all keys before it. Last() reads that entry through the
                        // dictionary's enumeration order.
                        var pointDictItem = pointsDict.Last();
                        var outDil = pointDictItem.Value;
                        return outDil;
                    }
                }
            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// Same search as GetMaxZProfilePoints, but heights are measured in the coordinate system
        /// of t. The returned points are in that local system, not in model coordinates.
        /// </summary>
        public static List<XYZ> GetMaxZProfilePointsFloor(CurveArray profile, Transform t)
        {
            List<XYZ> result = new List<XYZ>();

            try
            {
                double currentMaxValue = double.MinValue;
                var pointsDict = new Dictionary<double, List<XYZ>>();
                if (profile != null)
                {
                    foreach (Curve c in profile)
                    {
                        if (c != null)
                        {
                            try
                            {
                                foreach (XYZ point in c.Tessellate())
                                {
                                    if (point != null)
                                    {
                                        // t.Inverse maps model points into t's local frame, so Z
                                        // here is the height along t's own Z axis.
                                        var res = t.Inverse.OfPoint(point);
                                        if (res.Z > currentMaxValue)
                                        {
                                            currentMaxValue = res.Z;
                                            pointsDict.Add(res.Z, new List<XYZ>() { res });
                                        }
                                        //if maxRes =curZ set val
                                        else if (res.Z == currentMaxValue)
                                        {
                                            // Points are matched by exact equality without
                                            // rounding, so a point whose height differs only by
                                            // floating noise is either dropped or starts a new
                                            // maximum on its own.
                                            pointsDict[res.Z].Add(res);
                                        }
                                    }
                                }
                            }
                            catch
                            { }
                        }
                    }
                    if (pointsDict.Count > 0)
                    {
                        // Picks the entry holding the highest local Z, in the same way as
                        // GetMaxZProfilePoints.
                        var pointDictItem = pointsDict.Last();
                        var outDil = pointDictItem.Value;
                        return outDil;
                    }
                }
            }
            catch
            { }
            return result;

        }

        /// <summary>
        /// Returns the average of the non-null points, for example (0,0,0), (2,0,0) and (4,2,0)
        /// give (2,2/3,0). A null list or one with no non-null points gives null.
        /// </summary>
        public static XYZ GetMiddlePoint(List<XYZ> points)
        {
            XYZ result = null;
            try
            {
                XYZ m = null;
                int division = 0;
                foreach (XYZ pt in points)
                {
                    if (pt != null)
                    {
                        division++;
                        if (m == null)
                            m = pt;
                        else
                            m += pt;
                    }
                }
                if (m != null)
                {
                    // division counts only the points that were summed, so null entries do not
                    // pull the average toward the origin.
                    var finalPoitn = m / division;
                    return finalPoitn;
                }
            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// True when any curve in the list has the same endpoints in the same order as c. A null
        /// list is caught and gives false.
        /// </summary>
        public static bool IsCurvesEqual(Curve c, List<Curve> curves)
        {
            try
            {
                foreach (Curve curv in curves)
                {
                    if (IsCurvesEqual(c, curv))
                    {
                        return true;
                    }
                }

            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Splits a closed profile into side, top and bottom curves. The two curves at the extremes
        /// of the CurveByDirectionComparer ordering along leftDir become the sides. The curves
        /// between them, walking the loop, form the two other groups, which
        /// SwapTopWithBottomIfNeeded then labels top or bottom against topDir. Any failure returns
        /// the model as far as it was filled.
        /// </summary>
        public static ProfileCurveModel GetProfileCurveModel(CurveArray profile, XYZ leftDir, XYZ topDir, bool fixTopBottomDirections = true)
        {
            var result = new ProfileCurveModel();

            List<Curve> curves = new List<Curve>();
            try
            {
                //Checking left / right side curves 
                var c = new CurveByDirectionComparer(leftDir);

                // Two lists are made: curves keeps the loop order used for indexing, and cList is
                // sorted to find the extreme curves.
                curves = profile.ToList();
                var cList = profile.ToList();
                cList.Sort(c);
                Curve leftSide = cList.First();
                Curve rightSide = cList.Last();

                int leftInx = -1;
                int rightInx = -1;
                if (leftSide != null)
                {
                    try
                    {
                        // Indices are looked up in loop order with the IsCurvesEqual extension. -1
                        // means no match, and later indexing with -1 throws into the catch.
                        leftInx = curves.FindIndex(x => x.IsCurvesEqual(leftSide));
                    }
                    catch
                    { }
                }

                if (rightSide != null)
                {
                    try
                    {
                        rightInx = curves.FindIndex(x => x.IsCurvesEqual(rightSide));
                    }
                    catch
                    { }
                }

                // For three curves only one side curve is assigned. The other two become top and
                // bottom, in the order in which they appear in the loop.
                if (profile.Size == 3)
                {
                    bool mapLeftDir = leftInx != -1 ? true : false;

                    try
                    {
                        Line l = profile[rightInx] as Line;
                        if (l != null)
                        {
                            // A vertical right-hand extreme line makes that line the side curve
                            // instead of the left-hand one.
                            if (l.Direction.IsAlmostEqualTo(XYZ.BasisZ) || l.Direction.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                            {
                                mapLeftDir = false;
                            }
                        }
                    }
                    catch
                    { }

                    // jx is the loop index of the side curve. The two remaining indices are taken
                    // in ascending order, the first for top and the second for bottom.
                    var jx = leftInx;
                    if (!mapLeftDir)
                        jx = rightInx;

                    if (jx == 0)
                    {
                        result.TopCurves.Add(curves[1]);
                        result.BottomCurves.Add(curves[2]);
                    }
                    else if (jx == 1)
                    {
                        result.TopCurves.Add(curves[0]);
                        result.BottomCurves.Add(curves[2]);
                    }
                    else if (jx == 2)
                    {
                        result.TopCurves.Add(curves[0]);
                        result.BottomCurves.Add(curves[1]);
                    }

                    // Only one side list is filled in the three-curve case. A vertical right-hand
                    // line lands in RightSideCurves, otherwise the left-hand extreme lands in
                    // LeftSideCurves.
                    if (mapLeftDir)
                    {
                        result.LeftSideCurves.Add(curves[leftInx]);
                    }
                    else
                    {
                        result.RightSideCurves.Add(curves[rightInx]);
                    }
                }
                else
                {

                    // When both indices are 0, only the side assignment below runs and top and
                    // bottom stay empty.
                    if (leftInx != 0 || rightInx != 0)
                    {
                        for (int x = 0; x < curves.Count; x++)
                        {
                            if (x != leftInx && x != rightInx)
                            {
                                // Curves outside the index range between the two sides go to one
                                // group and those inside go to the other. For example, with four
                                // curves, leftInx 1 and rightInx 3, curve 0 goes to top and curve
                                // 2 goes to bottom. Which group is really on top is settled later
                                // by SwapTopWithBottomIfNeeded.
                                if (rightInx > leftInx)
                                {
                                    if (x > rightInx || x < leftInx)
                                    {
                                        result.TopCurves.Add(curves[x]);
                                    }
                                    else if (x > leftInx || x < rightInx)
                                    {
                                        result.BottomCurves.Add(curves[x]);
                                    }
                                }
                                else
                                {
                                    // With the sides in the reverse loop order, the groups flip.
                                    // For example, with leftInx 3 and rightInx 1, curve 0 goes to
                                    // bottom and curve 2 goes to top.
                                    if (x > leftInx || x < rightInx)
                                    {
                                        result.BottomCurves.Add(curves[x]);
                                    }
                                    else if (x > rightInx || x < leftInx)
                                    {
                                        result.TopCurves.Add(curves[x]);
                                    }
                                }
                            }
                        }
                    }

                    //Check if left and right curves are correctly mapped
                    if (GetMiddlePointOfCurve(curves[leftInx]).GetVector(GetMiddlePointOfCurve(curves[rightInx])).IsVectorPointingToSide(leftDir, 0))
                    {
                        // When the vector from the middle of the left candidate to the middle of
                        // the right candidate passes IsVectorPointingToSide for leftDir, the
                        // labels are kept; otherwise they are swapped below.
                        result.LeftSideCurves.Add(curves[leftInx]);
                        result.RightSideCurves.Add(curves[rightInx]);
                    }
                    else
                    {
                        result.LeftSideCurves.Add(curves[rightInx]);
                        result.RightSideCurves.Add(curves[leftInx]);
                    }
                }

                // Swapping comes before the sorting and direction fixes, so those steps act on the
                // final top and bottom groups.
                SwapTopWithBottomIfNeeded(result, topDir);
                // Set after the swap, so it holds whatever group ended up as bottom.
                result.BottomCurvesUnCut = result.BottomCurves;
                var sortByDirCompar = new CurveByDirectionComparer(leftDir);
                result.TopCurves.Sort(sortByDirCompar);
                result.BottomCurves.Sort(sortByDirCompar);
                
                if (fixTopBottomDirections)
                {
                    //Fix direction of top curve lines
                    var isTrue = false;
                    for (int x = 0; x < result.TopCurves.Count; x++)
                    {
                        // A negative dot product means the curve runs against leftDir and is
                        // reversed. A zero dot product, for a perpendicular curve, is reversed
                        // only after an earlier curve in the list was reversed. For example, dots
                        // 0.8, 0, -0.5, 0 leave the first two curves as they are and reverse the
                        // last two.
                        var dot = result.TopCurves[x].GetVectorOfCurve().DotProduct(leftDir);
                        if (DoubleUtilities.IsDoublesEqual(dot, 0))
                        {
                            if (isTrue)
                            {
                                // Rebuilt from the swapped endpoints with NewLineBound, so only
                                // the endpoints of the old curve carry over.
                                result.TopCurves[x] = NewLineBound(result.TopCurves[x].GetEndPoint(1), result.TopCurves[x].GetEndPoint(0));
                            }
                        }
                        else if (dot < 0)
                        {
                            result.TopCurves[x] = NewLineBound(result.TopCurves[x].GetEndPoint(1), result.TopCurves[x].GetEndPoint(0));
                            isTrue = true;
                        }
                    }

                    //Fix direction of bottom curve lines
                    isTrue = false;
                    // Bottom curves follow the same rule, with the reversal flag reset so that
                    // flips among the top curves do not carry over.
                    for (int x = 0; x < result.BottomCurves.Count; x++)
                    {
                        var dot = result.BottomCurves[x].GetVectorOfCurve().DotProduct(leftDir);
                        if (DoubleUtilities.IsDoublesEqual(dot, 0))
                        {
                            if (isTrue)
                            {
                                result.BottomCurves[x] = NewLineBound(result.BottomCurves[x].GetEndPoint(1), result.BottomCurves[x].GetEndPoint(0));
                            }
                        }
                        else if (dot < 0)
                        {
                            result.BottomCurves[x] = NewLineBound(result.BottomCurves[x].GetEndPoint(1), result.BottomCurves[x].GetEndPoint(0));
                            isTrue = true;
                        }
                    }
                }
            }
            catch
            { }

            return result;
        }

        /// <summary>
        /// Leaves the model unchanged when either list is null or empty. Otherwise it compares the
        /// extreme points of both lists along topDirection and exchanges the two lists when the
        /// bottom group reaches further.
        /// </summary>
        public static void SwapTopWithBottomIfNeeded(ProfileCurveModel curveModel, XYZ topDirection)
        {
            //swapp top with bottom if needed
            if (!curveModel.TopCurves.IsNullOrEmptyIList() && !curveModel.BottomCurves.IsNullOrEmptyIList())
            {
                var topPointList = curveModel.TopCurves.GetAllPoints(false, false);
                var bottomPointList = curveModel.BottomCurves.GetAllPoints(false, false);

                var topDirComp = new XYZ_ByDirectionComparer(topDirection);

                topPointList.Sort(topDirComp);
                bottomPointList.Sort(topDirComp);

                // Each list's last point after sorting is its extreme along topDirection. Only a
                // strict Compare result of 1 swaps, so groups reaching equally far keep their
                // labels.
                if (topDirComp.Compare(bottomPointList.Last(), topPointList.Last()) == 1)
                {
                    var move2TopArr = curveModel.TopCurves;
                    curveModel.TopCurves = curveModel.BottomCurves;
                    curveModel.BottomCurves = move2TopArr;
                }
            }
        }

    }
}
