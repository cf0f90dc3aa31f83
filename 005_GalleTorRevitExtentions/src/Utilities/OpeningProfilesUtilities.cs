/*
 * Computes axis-aligned outlines of the openings in a wall face, from the inner edge loops of a
 * planar or cylindrical face. The public wall methods start a SubTransaction and strip sweeps and
 * reveals from the wall type. Most of them also delete the wall's inserts. They then regenerate,
 * read a face, turn each inner loop into an outline and roll back, so their edits are undone.
 * Per-loop work goes to GetOutlineho, which also records sampled points and stable edge
 * references, or to GetOutline, which returns a bare Outline. Every method catches all exceptions
 * and returns what it has gathered so far, which may be an empty list or a zero outline.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using GalleTor.Geometry;
using Autodesk.Revit.DB;
using GalleTor.ElementUtils;

namespace GalleTor.Revit.Extentions.Utilities
{
    /// <summary>
    /// Static helpers with no fields, so calls share no state and each method builds its own
    /// result.
    /// </summary>
    public static class OpeningProfilesUtilities
    {
        /// <summary>
        /// Grows one outline over every edge of a loop, collecting sampled points and stable edge
        /// references on the way; on any exception the partly built outline is returned.
        /// </summary>
        private static ExtendedOutline GetOutlineho(EdgeArray ea, Element generatingElement)
        {
            // An outline with both corners at the origin serves as the "not yet set" marker, so
            // the first curve replaces it rather than extending a box that would wrongly include
            // the origin.
            var result = new ExtendedOutline(new Outline(XYZ.Zero, XYZ.Zero));
            try
            {
                // t is the identity, so OfPoint and Inverse.OfPoint return each point unchanged
                // and every coordinate stays in the face's own coordinates.
                var t = Transform.Identity;
                foreach (Edge e in ea)
                {
                    // SetStableReference swallows its own errors, so an edge whose reference
                    // cannot be converted adds no entry and the list can end up shorter than the
                    // loop.
                    SetStableReference(generatingElement, result, e);

                    Curve c = e.AsCurve();
                    // The marker test is repeated for each curve, so it keeps being true while
                    // every endpoint seen so far lies at the origin.
                    if (result.OutLine.MaximumPoint.IsAlmostEqualTo(XYZ.Zero) 
                        && result.OutLine.MinimumPoint.IsAlmostEqualTo(XYZ.Zero))
                    {
                        
                        XYZ pt1 = t.Inverse.OfPoint(c.GetEndPoint(0));
                        XYZ pt2 = t.Inverse.OfPoint(c.GetEndPoint(1));
                        // The pair returned by FixBBoxMinMax is used directly as the minimum and
                        // maximum corners of the new Outline.
                        BoundingBoxUtils.FixBBoxMinMax(ref pt1, ref pt2);
                        result.OutLine = new Outline(pt1, pt2);
                        result.PointsInOutline.Add(c.GetEndPoint(0));
                        result.PointsInOutline.Add(c.GetEndPoint(1));
                    }
                    else
                    {
                        // Later curves only widen the box; AddPoint leaves it unchanged when the
                        // point already lies inside.
                        result.OutLine.AddPoint(t.Inverse.OfPoint(c.GetEndPoint(0)));
                        result.OutLine.AddPoint(t.Inverse.OfPoint(c.GetEndPoint(1)));
                        result.PointsInOutline.Add(t.Inverse.OfPoint(c.GetEndPoint(0)));
                        result.PointsInOutline.Add(t.Inverse.OfPoint(c.GetEndPoint(1)));
                    }

                    // Endpoints alone miss the bulge of a curved edge. For an arc from (-1,0,0) to
                    // (1,0,0) through (0,1,0), the endpoints give a box with y = 0, and the
                    // normalized midpoint at 0.5 adds y = 1.
                    if (c.IsCyclic)
                    {
                        if (c is Arc)
                        {
                            Arc a = c as Arc;
                            if (a != null)
                            {
                                result.OutLine.AddPoint(t.Inverse.OfPoint(a.Evaluate(.5, true)));
                                result.PointsInOutline.Add(t.Inverse.OfPoint(a.Evaluate(.5, true)));
                            }
                        }
                        else if (c is Ellipse)
                        {
                            // An ellipse can bulge more than once between its endpoints, so every
                            // tessellation point is added, not just one midpoint.
                            var tesPoints = c.Tessellate();
                            foreach (var pt in tesPoints)
                            {
                                result.OutLine.AddPoint(t.Inverse.OfPoint(pt));
                                result.PointsInOutline.Add(t.Inverse.OfPoint(pt));
                            }
                        }
                    }
                }
                // The box is rebuilt from its own corners through t and FixBBoxMinMax, so the
                // stored Outline is a fresh instance.
                XYZ min = result.OutLine.MinimumPoint;
                XYZ max = result.OutLine.MaximumPoint;
                min = t.OfPoint(min);
                max = t.OfPoint(max);
                BoundingBoxUtils.FixBBoxMinMax(ref min, ref max);
                result.OutLine = new Outline(min, max);
            }
            catch
            {}
            return result;
        }

        /// <summary>
        /// Appends the stable string form of the edge's reference, resolved against the generating
        /// element's document, to the result's reference list.
        /// </summary>
        private static void SetStableReference(Element generatingElement, ExtendedOutline result, Autodesk.Revit.DB.Edge e)
        {
            try
            {
                // The list is created on first use, so a result whose edges all fail here still
                // holds an empty list rather than null.
                if (result.EdgeStableReferences == null) result.EdgeStableReferences = new List<string>();
                result.EdgeStableReferences.Add(e.Reference.ConvertToStableRepresentation(generatingElement.Document));
            }
            catch
            {}
        }
        /// <summary>
        /// Filter for elements whose category is one of four that can make openings: rectangular
        /// wall openings, generic models, doors and windows.
        /// </summary>
        public static bool IsValidOpeningCategory(Element el)
        {
            try
            {
                if (el != null && el.Category != null)
                {
                    // The category id's integer is cast to BuiltInCategory. A user-defined
                    // category's id matches none of the cases, so it falls through and the method
                    // returns false.
                    BuiltInCategory biC = (BuiltInCategory)el.Category.Id.IntegerValue;
                    switch (biC)
                    {
                        case BuiltInCategory.OST_SWallRectOpening:
                        case BuiltInCategory.OST_GenericModel:
                        case BuiltInCategory.OST_Doors:
                        case BuiltInCategory.OST_Windows:
                            return true;
                    }
                }
            }
            catch
            {}
            // Reached for a null element, a null category, an unlisted category or any exception.
            return false;
        }
         
        /// <summary>
        /// Same outline growth as the EdgeArray overload, but on bare curves, so
        /// EdgeStableReferences is never filled. A null list throws, is caught, and the zero
        /// outline comes back.
        /// </summary>
        public static ExtendedOutline GetOutlineho(List<Curve> curves)
        {
            var result = new ExtendedOutline(new Outline(XYZ.Zero, XYZ.Zero));
            try
            {
                var t = Transform.Identity;
                foreach (var c in curves)
                {
                    if (result.OutLine.MaximumPoint.IsAlmostEqualTo(XYZ.Zero) &&
                        result.OutLine.MinimumPoint.IsAlmostEqualTo(XYZ.Zero))
                    {
                        XYZ pt1 = t.Inverse.OfPoint(c.GetEndPoint(0));
                        XYZ pt2 = t.Inverse.OfPoint(c.GetEndPoint(1));
                        BoundingBoxUtils.FixBBoxMinMax(ref pt1, ref pt2);
                        result.OutLine = new Outline(pt1, pt2);
                        result.PointsInOutline.Add(c.GetEndPoint(0));
                        result.PointsInOutline.Add(c.GetEndPoint(1));
                    }
                    else
                    {
                        result.OutLine.AddPoint(t.Inverse.OfPoint(c.GetEndPoint(0)));
                        result.OutLine.AddPoint(t.Inverse.OfPoint(c.GetEndPoint(1)));
                        result.PointsInOutline.Add(t.Inverse.OfPoint(c.GetEndPoint(0)));
                        result.PointsInOutline.Add(t.Inverse.OfPoint(c.GetEndPoint(1)));
                    }

                    if (c.IsCyclic)
                    {
                        if (c is Arc)
                        {
                            Arc a = c as Arc;
                            if (a != null)
                            {
                                result.OutLine.AddPoint(t.Inverse.OfPoint(a.Evaluate(.5, true)));
                                result.PointsInOutline.Add(t.Inverse.OfPoint(a.Evaluate(.5, true)));
                            }
                        }
                        else if (c is Ellipse)
                        {
                            var tesPoints = c.Tessellate();
                            foreach (var pt in tesPoints)
                            {
                                result.OutLine.AddPoint(t.Inverse.OfPoint(pt));
                                result.PointsInOutline.Add(t.Inverse.OfPoint(pt));
                            }
                        }
                    }
                }
                XYZ min = result.OutLine.MinimumPoint;
                XYZ max = result.OutLine.MaximumPoint;
                min = t.OfPoint(min);
                max = t.OfPoint(max);
                BoundingBoxUtils.FixBBoxMinMax(ref min, ref max);
                result.OutLine = new Outline(min, max);
            }
            catch
            {}
            return result;
        }

        /// <summary>
        /// Lighter variant for a loop of edges that returns only the Outline, with no sampled
        /// points or references; the curve handling matches GetOutlineho.
        /// </summary>
        private static Outline GetOutline(EdgeArray ea)
        {
            Outline result = new Outline(XYZ.Zero, XYZ.Zero);
            try
            {
                foreach (Edge e in ea)
                {
                    Curve c = e.AsCurve();
                    // Zero-corner marker as in GetOutlineho: the first curve sets the box and
                    // later curves extend it.
                    if (result.MaximumPoint.IsAlmostEqualTo(XYZ.Zero) && result.MinimumPoint.IsAlmostEqualTo(XYZ.Zero))
                    {
                         XYZ pt1 = c.GetEndPoint(0);
                        XYZ pt2 = c.GetEndPoint(1);
                        BoundingBoxUtils.FixBBoxMinMax(ref pt1, ref pt2);
                        result = new Outline(pt1, pt2);
                    }
                    else
                    {
                        result.AddPoint(c.GetEndPoint(0));
                        result.AddPoint(c.GetEndPoint(1));
                    }


                    if (c.IsCyclic)
                    {
                        if (c is Arc)
                        {
                            Arc a = c as Arc;
                            if (a != null)
                            {
                                // Arc midpoint at normalized parameter 0.5 widens the box to the
                                // arc's bulge.
                                result.AddPoint(a.Evaluate(.5, true));
                            }
                        }
                        else if (c is Ellipse)
                        {
                            var tesPoints = c.Tessellate();
                            foreach (var pt in tesPoints)
                            {
                                result.AddPoint(pt);
                            }
                        }
                    }
                }
            }
            catch
            {}
            return result;
        }

        /// <summary>
        /// Gets the host's inserts, deletes them inside a SubTransaction, clears sweeps and reveals
        /// on a vertically compound type, regenerates, outlines the inner loops of the analysis
        /// face, then rolls back. A SubTransaction can only be started while a Transaction is open,
        /// so the caller must hold one.
        /// </summary>
        public static List<ExtendedOutline> GetWallOpeningsOutlines(HostObject hostObject, bool includeShadows = true)
        {
            var coll = new List<ExtendedOutline>();
            try
            {
                // The three fixed true arguments ask FindInserts for rectangular openings,
                // embedded walls and shared embedded inserts; includeShadows decides whether
                // shadow inserts are included too.
                IList<ElementId> es = hostObject.FindInserts(true, includeShadows, true, true);
                SubTransaction t = new SubTransaction(hostObject.Document);
                t.Start();
                try
                {
                    foreach (var elementId in es)
                    {
                        Element e = CollectorUtils.GetElement(hostObject.Document, elementId);
                        // Each insert is deleted within the SubTransaction; the rollback at the
                        // end brings them back.
                        DocumentUtils.DeleteElement(e);
                    }
                    try
                    {
                        var wallType = ElementInfoUtils.GetObjectTypeAsElement(hostObject, null) as HostObjAttributes;
                        var st = CompoundStructureLayerUtils.GetCompoundStructure(wallType);
                        // Only a vertically compound structure is edited here, and a null
                        // structure is skipped. When the API rejects the change, the empty catch
                        // lets the method go on.
                        if (st != null && st.IsVerticallyCompound)
                        {
                            st.ClearWallSweeps(WallSweepType.Sweep);
                            st.ClearWallSweeps(WallSweepType.Reveal);
                            // Setting the structure on the type affects every wall of that type
                            // until the rollback.
                            wallType.SetCompoundStructure(st);
                        }
                    }
                        //try to avoid catched: Updating sweeps and reveals for a wall type is not supported
                    catch
                    {}
                    // Regenerate is required so the face read next reflects the deletions and the
                    // type change.
                    hostObject.Document.Regenerate();
                    var geo = HostObjectUtilities.GetFaceForOpeningAnalysis(hostObject);
                    // The result is assigned before the rollback, so the outlines survive even if
                    // the rollback or the later regenerate throws.
                    coll = GetWallOpeningsOutlines(geo as Face, hostObject);
                    // The status check avoids calling RollBack on a SubTransaction that is no
                    // longer started.
                    if (t.GetStatus() == TransactionStatus.Started)
                    {
                        t.RollBack();
                    }
                    // A second regenerate makes the rolled-back state visible to the geometry
                    // again.
                    hostObject.Document.Regenerate();
                }
                catch (Exception ex)
                {
                    // Rolls back whatever the inner block changed. An exception from this rollback
                    // goes to the outer catch, which returns the list as it stands.
                    t.RollBack();
                    hostObject.Document.Regenerate();
                }
            }
            catch
            {}
            return coll;
        }
        /// <summary>
        /// Outlines each inner edge loop of a planar or cylindrical face; any other face type, or a
        /// null face, gives an empty list.
        /// </summary>
        public static List<ExtendedOutline> GetWallOpeningsOutlines(Face geometryObject,Element generatingElement)
        {
            var coll = new List<ExtendedOutline>();
            try
            {
                List<EdgeArray> edgeLoops;
                if (geometryObject is PlanarFace)
                {
                    var face = geometryObject as PlanarFace;
                    if (face.EdgeLoops != null && !face.EdgeLoops.IsEmpty)
                    {
                        // Only the loops returned by CurveArrayUtils.GetInnerEdgeLoops are
                        // outlined, so the face's own outer boundary is not added as an opening.
                        edgeLoops = CurveArrayUtils.GetInnerEdgeLoops(face.EdgeLoops);
                        foreach (var e in edgeLoops)
                        {
                            var result = GetOutlineho(e, generatingElement);
                            // Loops whose outline is null or empty are dropped.
                            if (result != null && result.OutLine != null && !result.OutLine.IsEmpty)
                            {
                                coll.Add(result);
                            }
                        }
                    }
                }
                else if (geometryObject is CylindricalFace)
                {
                    // Same loop handling as the planar branch. The outline is still an
                    // axis-aligned box over the sampled points, so it bounds the curved opening
                    // rather than tracing it.
                    var face = geometryObject as CylindricalFace;
                    if (face.EdgeLoops != null && !face.EdgeLoops.IsEmpty)
                    {
                        edgeLoops = CurveArrayUtils.GetInnerEdgeLoops(face.EdgeLoops);
                        foreach (var e in edgeLoops)
                        {
                            var result = GetOutlineho(e, generatingElement);
                            if (result != null && result.OutLine != null && !result.OutLine.IsEmpty)
                            {
                                coll.Add(result);
                            }
                        }
                    }
                }
            }
            catch{}
            return coll;
        }

        /// <summary>
        /// Like the HostObject overload, but pairs each loop's plain Outline with a CurveArray of
        /// its edge curves, taken from the wall's exterior side face.
        /// </summary>
        public static List<Tuple<Outline, CurveArray>> GetWallOpeningsOutlinesAndEdges(Wall wall)
        {
            List<EdgeArray> edgeLoops;
            var coll = new List<Tuple<Outline, CurveArray>>();
            try
            {
                IList<ElementId> openingIds = wall.FindInserts(true, true, true, true);
                // Replaced per loop, so each tuple holds its own CurveArray.
                CurveArray curveArray = new CurveArray();
                SubTransaction t = new SubTransaction(wall.Document);
                t.Start();
                try
                {
                    foreach (ElementId elementId in openingIds)
                    {
                        Element e = CollectorUtils.GetElement(wall.Document, elementId);
                        DocumentUtils.DeleteElement(e);
                    }
                    try
                    {
                        // No vertical-compound or null check here; a failure in this block, such
                        // as a type without a structure, is swallowed and the method continues.
                        var wallCS = wall.WallType.GetCompoundStructure();
                        wallCS.ClearWallSweeps(WallSweepType.Sweep);
                        wallCS.ClearWallSweeps(WallSweepType.Reveal);
                        wall.WallType.SetCompoundStructure(wallCS);
                    }
                    catch
                    {}
                    wall.Document.Regenerate();
                    // The wall is fetched again by id after regeneration to query its exterior
                    // side faces.
                    Element wallRefreshed = CollectorUtils.GetElement(wall.Document, wall.Id);
                    IList<Reference> wallSides = HostObjectUtils.GetSideFaces(wallRefreshed as Wall,
                        ShellLayerType.Exterior);
                    // Only the first exterior side reference is used. An empty list throws here,
                    // and the inner catch rolls back.
                    GeometryObject geoFace = wall.GetGeometryObjectFromReference(wallSides[0]);
                    if (geoFace is PlanarFace)
                    {
                        var face = geoFace as PlanarFace;
                        if (face.EdgeLoops != null && !face.EdgeLoops.IsEmpty)
                        {
                            edgeLoops = CurveArrayUtils.GetInnerEdgeLoops(face.EdgeLoops);
                            foreach (var e in edgeLoops)
                            {
                                Outline ol = GetOutline(e);
                                if (ol != null && !ol.IsEmpty)
                                {
                                    // A fresh array for each loop keeps one loop's curves out of
                                    // another's tuple.
                                    curveArray = new CurveArray();
                                    foreach (Edge edge in e)
                                    {
                                        curveArray.Append(edge.AsCurve());
                                    }
                                    coll.Add(new Tuple<Outline, CurveArray>(ol, curveArray));
                                }
                            }
                        }
                    }
                    else if (geoFace is CylindricalFace)
                    {
                        var face = geoFace as CylindricalFace;
                        if (face.EdgeLoops != null && !face.EdgeLoops.IsEmpty)
                        {
                            edgeLoops = CurveArrayUtils.GetInnerEdgeLoops(face.EdgeLoops);
                            foreach (var e in edgeLoops)
                            {
                                Outline ol = GetOutline(e);
                                if (ol != null && !ol.IsEmpty)
                                {
                                    curveArray = new CurveArray();
                                    foreach (Edge edge in e)
                                    {
                                        curveArray.Append(edge.AsCurve());
                                    }
                                    coll.Add(new Tuple<Outline, CurveArray>(ol, curveArray));
                                }
                            }
                        }
                    }
                    // Rollback undoes both the insert deletions and the type change before the
                    // tuples are returned.
                    if (t.GetStatus() == TransactionStatus.Started)
                    {
                        t.RollBack();
                    }
                    wall.Document.Regenerate();
                }
                catch (Exception ex)
                {
                    // Rolls back after any failure in the inner block; a second failure here is
                    // caught by the outer catch.
                    t.RollBack();
                    wall.Document.Regenerate();
                }
            }
            catch
            {}
            return coll;
        }

        /// <summary>
        /// This function caters for Both Regular Wall, Curtain Wall with Id reported: [similar to on Image in History of 
        /// https://forums.autodesk.com/t5/revit-api-forum/get-wall-opening-by-curtain-panel-host/td-p/11427175 ]
        /// </summary>
        public static List<Tuple<Outline, CurveArray>> GetAllWallOpeningsOutlinesAndEdges(Wall wall)
        {
            // Unlike GetWallOpeningsOutlinesAndEdges, no inserts are deleted. Only sweeps and
            // reveals are cleared before reading the exterior face, so the inner loops present in
            // that face are the ones returned.
            List<EdgeArray> edgeLoops;
            var coll = new List<Tuple<Outline, CurveArray>>();
            try
            {
                IList<ElementId> openingIds = wall.FindInserts(true, true, true, true);
                CurveArray curveArray = new CurveArray();
                SubTransaction t = new SubTransaction(wall.Document);
                t.Start();
                try
                {
                    try
                    {
                        // The type's structure is edited without a null or vertical-compound
                        // check; any failure is swallowed and the face is read anyway.
                        var wallCS = wall.WallType.GetCompoundStructure();
                        wallCS.ClearWallSweeps(WallSweepType.Sweep);
                        wallCS.ClearWallSweeps(WallSweepType.Reveal);
                        wall.WallType.SetCompoundStructure(wallCS);
                    }
                    catch
                    {}
                    wall.Document.Regenerate();
                    Element wallRefreshed = CollectorUtils.GetElement(wall.Document, wall.Id);
                    IList<Reference> wallSides = HostObjectUtils.GetSideFaces(wallRefreshed as Wall,
                        ShellLayerType.Exterior);
                    // Geometry is resolved from the first exterior side reference of the refreshed
                    // wall.
                    GeometryObject geoFace = wall.GetGeometryObjectFromReference(wallSides[0]);
                    if (geoFace is PlanarFace)
                    {
                        var face = geoFace as PlanarFace;
                        if (face.EdgeLoops != null && !face.EdgeLoops.IsEmpty)
                        {
                            edgeLoops = CurveArrayUtils.GetInnerEdgeLoops(face.EdgeLoops);
                            foreach (var e in edgeLoops)
                            {
                                // Each inner loop gets a bare outline; empty outlines are skipped
                                // just below.
                                Outline ol = GetOutline(e);
                                if (ol != null && !ol.IsEmpty)
                                {
                                    curveArray = new CurveArray();
                                    foreach (Edge edge in e)
                                    {
                                        curveArray.Append(edge.AsCurve());
                                    }
                                    coll.Add(new Tuple<Outline, CurveArray>(ol, curveArray));
                                }
                            }
                        }
                    }
                    else if (geoFace is CylindricalFace)
                    {
                        var face = geoFace as CylindricalFace;
                        if (face.EdgeLoops != null && !face.EdgeLoops.IsEmpty)
                        {
                            edgeLoops = CurveArrayUtils.GetInnerEdgeLoops(face.EdgeLoops);
                            foreach (var e in edgeLoops)
                            {
                                Outline ol = GetOutline(e);
                                if (ol != null && !ol.IsEmpty)
                                {
                                    curveArray = new CurveArray();
                                    foreach (Edge edge in e)
                                    {
                                        curveArray.Append(edge.AsCurve());
                                    }
                                    coll.Add(new Tuple<Outline, CurveArray>(ol, curveArray));
                                }
                            }
                        }
                    }
                    // Rolling back here restores the wall type, so the sweeps and reveals return
                    // once the document regenerates.
                    if (t.GetStatus() == TransactionStatus.Started)
                    {
                        t.RollBack();
                    }
                    wall.Document.Regenerate();
                }
                catch (Exception ex)
                {
                    t.RollBack();
                    wall.Document.Regenerate();
                }
            }
            catch{}
            // Holds the tuples gathered before any failure, or none if the face could not be read.
            return coll;
        }
    }
}
