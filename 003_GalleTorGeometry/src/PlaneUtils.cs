using System;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using GalleTor.Utilities;

namespace GalleTor.Geometry
{
    /// <summary>
    /// Plane tests on points, lines, curves and faces, plus creation of sketch planes and reference
    /// planes. Distances are in Revit internal units (feet).
    /// </summary>
    public class PlaneUtils
    {
        /// <summary>
        /// Largest point-to-plane distance still counted as "on the plane" by the face and curve
        /// tests. 0.017 ft is about 5 mm. It is public and writable, so changing it affects every
        /// caller.
        /// </summary>
        public static double TRESHOLD = 0.017;

        /// <summary>
        /// Creates new SketchPlane 
        /// </summary>
        /// <param name="doc">The document</param>
        /// <param name="plane">The plane</param>
        /// <returns></returns>
        public static SketchPlane NewSketchPlane(Document doc, Plane plane)
        {
            SketchPlane sketchPlane = null;

            try
            {
                // SketchPlane.Create needs an open transaction, so a read-only document returns
                // null instead of throwing.
                if ((doc != null) && doc.IsModifiable)
                {
                    sketchPlane = SketchPlane.Create(doc, plane);
                }
            }
            catch
            {
                sketchPlane = null;
            }
            return sketchPlane;
        }

        /// <summary>
        /// Get the Plane of the given CurveLoop
        /// </summary>
        /// <param name="curveLoop">The curve loop</param>
        /// <returns></returns>
        public static Plane GetPlane(CurveLoop curveLoop)
        {
            try
            {
                // Throws when the loop is not planar, and that is reported as null.
                return curveLoop.GetPlane();
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" GetPlane(CurveLoop curveLoop)  ", ex);
            }
            return null;
        }

        /// <summary>
        /// Check if the point is closer to the plane
        /// </summary>
        /// <param name="plane">The plane</param>
        /// <param name="p0"></param>
        /// <param name="p1"></param>
        /// <returns></returns>
        public static bool IsPointCloserToPlaneThen(Plane plane, XYZ p0, XYZ p1)
        {
            try
            {
                if (plane != null && p0 != null && p1 != null)
                {
                    XYZ intersection1 = ProjectionUtils.PointProjectionOnPlane(plane, p0);
                    XYZ intersection2 = ProjectionUtils.PointProjectionOnPlane(plane, p1);

                    var dist1 = p0.DistanceTo(intersection1);
                    var dist2 = p1.DistanceTo(intersection2);

                    // Ties within DoubleUtilities tolerance count as "closer", so equal distances
                    // return true.
                    if (dist1 < dist2 || DoubleUtilities.IsDoublesEqual(dist1, dist2))
                    {
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" bool IsPointCloserToPlaneThen(Plane plane, XYZ p0, XYZ p1)  ", ex);
            }
            return false;
        }

        /// <summary>
        /// Checks if the line lies on plane
        /// </summary>
        /// <param name="n">The normal of the plane</param>
        /// <param name="p">The basePoint of the plane</param>
        /// <param name="la">The start point of the line</param>
        /// <param name="lb">The end point of the line</param>
        /// <returns></returns>
        public static bool LineLiesOnThePlane(XYZ n, XYZ p, XYZ la, XYZ lb)
        {
            // Plane equation n·x + D = 0 through p. For n=(0,0,1), p=(0,0,5): D = -5.
            double D = -p.DotProduct(n); //A(xo) + B(yo) + C(zo)=-D
            // Zo is the signed offset of la from the plane, scaled by |n|. It is zero when la lies
            // on the plane.
            double Zo = -D - la.DotProduct(n); //A*0 + B*0 + C*z = 0-(A*xo -B*yo - D)  Zo is the z coordinate of the up point
            // s is zero when the line direction is perpendicular to n, that is, parallel to the
            // plane.
            double s = (lb - la).DotProduct(n); //(A*xd + B*yd + C*zd).
            // The line lies on the plane only when it is both parallel to it and its start point
            // is on it. The 0.001 tolerance is absolute, so n should be unit length.
            if (Math.Abs(s) < 0.001 & Math.Abs(Zo) < 0.001)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the line lies on plane
        /// </summary>
        /// <param name="plane">The plane</param>
        /// <param name="curve">The line</param>
        /// <param name="checkPlaneForNull">Set to true to check if the plane is null</param>
        /// <returns></returns>
        public static bool LineLiesOnThePlane(Plane plane, Curve curve, bool checkPlaneForNull=false)
        {
            // checkPlaneForNull has no effect: a null plane or curve always returns false.
            if(plane == null || curve == null)
            {
                return false;
            }
            // Only the end points are tested, so an arc whose ends are on the plane passes even if
            // it bows off it.
            XYZ la = CurveUtils.GetEndPoint(curve, 0);
            XYZ lb = CurveUtils.GetEndPoint(curve, 1);
            double D = -plane.Origin.DotProduct(plane.Normal); //A(xo) + B(yo) + C(zo)=-D
            double Zo = -D - la.DotProduct(plane.Normal); //A*0 + B*0 + C*z = 0-(A*xo -B*yo - D)  Zo is the z coordinate of the up point
            double s = (lb - la).DotProduct(plane.Normal); //(A*xd + B*yd + C*zd).
            if (Math.Abs(s) < 0.001 & Math.Abs(Zo) < 0.001)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the planes created out of the parameters are equal
        /// </summary>
        /// <param name="n1">The normal of the 1st plane</param>
        /// <param name="p1">The base point of the 1st plane</param>
        /// <param name="n2">The normal of the 2nd plane</param>
        /// <param name="p2">The baes point of the 2nd plane</param>
        /// <returns></returns>
        public static bool IsTheSamePlane(XYZ n1, XYZ p1, XYZ n2, XYZ p2)
        {
            // The normals must match in direction as well as axis. Opposite normals, such as
            // (0,0,1) and (0,0,-1), give false even for the same geometric plane.
            if(n1.DistanceTo(n2) < 0.001 && PointLiesOnThePlane(n1,p1, p2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the point lies on the plane
        /// </summary>
        /// <param name="n">The normal of the plane</param>
        /// <param name="p">The basePoint of the plane</param>
        /// <param name="tp">The given point</param>
        /// <returns></returns>
        public static bool PointLiesOnThePlane(XYZ n, XYZ p, XYZ tp )
        {
            double D = -p.DotProduct(n); //A(xo) + B(yo) + C(zo)=-D
            // Signed distance of tp from the plane when n is unit length. For n=(0,0,1),
            // p=(0,0,5), tp=(1,1,5.0005): 0.0005, which counts as on the plane.
            double Zo = tp.DotProduct(n) + D; //A*tp.s + B*tp.y + C*tp.z = -d
            if (Math.Abs(Zo) < 0.001)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create plane in reference to createPlaneBy, like the plane (make a similar plane)
        /// </summary>
        /// <param name="createPlaneBy"></param>
        /// <param name="plane">A point so that plane is going through it, and a normal vector</param>
        /// <returns></returns>
        public static Plane CreatePlaneLike(Plane createPlaneBy, Plane plane)
        {
            try
            {
                if (createPlaneBy != null && plane != null)
                {
                    // The axes of "plane" are placed at createPlaneBy's origin and projected onto
                    // createPlaneBy, so the new plane keeps its orientation but takes plane's
                    // origin.
                    XYZ origin = createPlaneBy.Origin;
                    // The factor 10 only moves the points away from the origin so that the
                    // projected vectors are not tiny.
                    XYZ tempXVec = origin + plane.XVec * 10;
                    XYZ tempYVec = origin + plane.YVec * 10;

                    XYZ t1 = ProjectionUtils.PointProjectionOnPlane(createPlaneBy, tempXVec);
                    XYZ t2 = ProjectionUtils.PointProjectionOnPlane(createPlaneBy, tempYVec);


                    // If an axis of "plane" is parallel to createPlaneBy's normal, its projection
                    // collapses to the origin. Plane creation then throws and createPlaneBy is
                    // returned.
                    Plane testPlane = new Plane(VectorUtils.GetVector(origin, t1), VectorUtils.GetVector(origin, t2), plane.Origin);
                    return testPlane;
                }
            }
            catch { }

            // Reached on null input or on failure: the reference plane is returned as it is, not a
            // new plane.
            return createPlaneBy;
        }

        /// <summary>
        /// Gets the plane of the given face
        /// </summary>
        /// <param name="face">The face object</param>       
        /// <returns>If it is a planar face, its plane, else null</returns>
        public static Plane GetPlane(Face face)
        {
            try
            { // check for null
                if (face != null && face is PlanarFace)
                {
                    PlanarFace planarFace = face as PlanarFace;
                    // FaceNormal and Origin describe the face's own plane, with its surface
                    // orientation already applied.
                    Plane plane = new Plane(planarFace.FaceNormal, planarFace.Origin);
                    return plane;
                }
            }
            catch
            {
            }

            // nothing found
            return null;
        }

        /// <summary>
        /// Gets the middle point of ReferencePlane
        /// </summary>
        /// <param name="rp"></param>
        /// <returns></returns>
        public static XYZ GetMiddlePointOfPlane(ReferencePlane rp)
        {
            try
            {
                if (rp != null)
                {
                    // Midpoint of the two ends of the drawn reference plane line, which lies in
                    // its plane.
                    return PointUtils.GetMiddlePoint(rp.BubbleEnd, rp.FreeEnd);
                }
            }
            catch {
            }

            return null;
        }


        /// <summary>
        /// Gets an instance of a plane object, which describes a 3-dimensional plane by its origin and normal.
        /// </summary>
        /// <param name="appCreate">doc.Application.Create</param>
        /// <param name="normal">A normalized vector describing the normal direction of the plane.</param>
        /// <param name="origin">The origin point of the plane.</param>
        /// <returns></returns>
        public static Plane NewPlane(Autodesk.Revit.Creation.Application appCreate, XYZ normal, XYZ origin)
        {
            // Goes through the Application.Create factory. The overload below builds the Plane
            // directly.
            return appCreate.NewPlane(normal, origin);
        }


        /// <summary>
        /// Gets an instance of a plane object, which describes a 3-dimensional plane by its origin and normal. 
        /// normal is a normalized vector describing the normal direction of the plane.
        /// origin is its origin point of plane.
        /// </summary>             
        /// <returns>A new plane</returns>
        public static Plane NewPlane(XYZ normal, XYZ origin)
        {
            return new Plane(normal, origin);
        }
       



        /// <summary>
        /// Gets the distance between two Planes
        /// </summary>
        /// <param name="plane1">The plane1</param>
        /// <param name="plane2">The plane2</param>
        /// <returns></returns>
        public static double GetDistanceBetweenPlanes(Plane plane1, Plane plane2)
        {
            try
            {
                // Distance from plane2's origin to plane1. This is only a true plane-to-plane
                // distance when the planes are parallel. On failure it returns -1, so 0 means
                // "touching", not an error.
                return ProjectionUtils.PointProjectionOnPlane(plane1, plane2.Origin).DistanceTo(plane2.Origin);
            }
            catch
            {
            }
            return -1;
        }

        /// <summary>
        /// Gets the vector between two Planes
        /// </summary>
        /// <param name="plane1">The plane1</param>
        /// <param name="plane2">The plane2</param>
        /// <returns></returns>
        public static XYZ GetVectorBetweenPlanes(Plane plane1, Plane plane2)
        {
            try
            {
                // Points from plane1's origin to its foot on plane2, so the direction is from
                // plane1 toward plane2.
                return VectorUtils.GetVector(plane1.Origin, ProjectionUtils.PointProjectionOnPlane(plane2, plane1.Origin));
            }
            catch
            {
            }
            return null;
        }


        /// <summary>
        /// Create a reference plane.
        /// </summary>
        /// <param name="doc">The Document.</param>
        /// <param name="host"> A Reference Plane  </param>
        /// <param name="view">View must be plan or 3D.</param> 
        /// <param name="offSet">The offest of the reference plane.</param>
        /// <returns></returns>
        public static ReferencePlane CreateReferencePlane(Document doc, ReferencePlane host, View view, XYZ offSet, XYZ cutVec , string name)
        {
            // These defaults are never used when no host is given, because the method then returns
            // the null host as it is.
            XYZ origin = new XYZ();
            XYZ bubbleEndPoint = new XYZ();
            try
            {

                ReferencePlane rFamily = host;
                if (rFamily != null)
                {

                    // Both ends are shifted by the same offset, so the new reference plane is
                    // parallel to the host. The host's bubble end is passed as the first point.
                    origin = rFamily.BubbleEnd.Add(offSet);
                    bubbleEndPoint = rFamily.FreeEnd.Add(offSet);

                    // FamilyCreate exists only in a family document and needs an open transaction.
                    // Otherwise it throws and the method returns null.
                    rFamily = doc.FamilyCreate.NewReferencePlane(origin, bubbleEndPoint, cutVec, view);
                    // A name that is already in use makes the setter throw. The method then
                    // returns null, even though the plane may already be created.
                    rFamily.Name = name;
                }

                return rFamily;

            }
            catch
            {
                return null;
            }
            
        }

        /// <summary>
        /// Creates a sketchplane as copy of the active view sketch plane, 
        /// then assigns it to current view
        /// </summary>
        /// <param name="doc">The document</param>
        /// <param name="trName">The transaction name</param>
        /// <param name="sketchPlaneName">Give a sketchPlane name</param>
        public static void CreateAndAssignNewWorkplaneTransaction(Document doc, string trName, string sketchPlaneName)
        {
            Transaction tran = new Transaction(doc, trName);
            // If CreateAndAssignNewWorkplane throws, Commit is skipped and the transaction is left
            // open. Nothing here rolls it back.
            tran.Start();
            CreateAndAssignNewWorkplane(doc, sketchPlaneName);
            tran.Commit();
        }

        /// <summary>
        /// Creates a sketchplane as copy of the active view sketch plane, 
        /// then assigns it to current view
        /// </summary>
        /// <param name="doc">The document</param>
        /// <param name="sketchPlaneName">Give a sketchPlane name</param>
        public static void CreateAndAssignNewWorkplane(Document doc, string sketchPlaneName)
        {
            View activeView = doc.ActiveView;



            // The new plane passes through the view origin and faces the view direction, so it is
            // the plane of the view.
            XYZ origin = activeView.Origin;
            XYZ normal = activeView.ViewDirection;
            Plane plane = PlaneUtils.NewPlane(doc.Application.Create, normal, origin);

            // NewSketchPlane returns null outside a transaction, and the next line then throws.
            SketchPlane sketchPlane = PlaneUtils.NewSketchPlane(doc, plane);
            sketchPlane.Name = sketchPlaneName;
            activeView.SketchPlane = sketchPlane;

        }

        /// <summary>
        /// Checks if point is in front of plane. Takes into account the normal.
        /// </summary>
        /// <param name="point">The point</param>
        /// <param name="p">The plane</param>        
        public static bool IsPointInFrontOfPlaneByNormal(XYZ point, Plane p)
        {
            bool isInFront = true;
            if (point != null && p != null)
            {
                // The probe line runs 1e6 ft from the point along the plane normal. Any hit on the
                // plane within that reach means the point is on the back side.
                XYZ tempNormal = point + p.Normal * 1e6;
                //line in direction of plane normal.(This line may intersect the plane)
                var l = LineUtils.NewLine(point, tempNormal, true);
                XYZ inter = IntersectionUtils.LinePlaneIntersectionRealNotProjection(p, l);
                // The second operand only repeats "inter != null", so any intersection counts as
                // behind, including a point lying on the plane.
                if (inter != null || (inter != null && PointUtils.IsTwoPointsEqualByDoubleComparison(inter, point, 0.0001)))
                {
                    //Point is behind the plane
                    return false;
                }
            }
            // Null input is reported as "in front".
            return isInFront;
        }

        /// <summary>
        /// Gets the Plane of the given View
        /// </summary>
        /// <param name="view"></param> 
        /// <returns></returns>
        public static Plane GetViewPlane(View view)
        {
            Plane plane = new Plane(view.ViewDirection, view.Origin);
            return plane;
        }

        /// <summary>
        /// Check if face is on plane. Will return false if face origin is not on the plane with some margin error.
        /// </summary>
        /// <param name="face">The face</param>
        /// <param name="p">The plane</param>
        /// <param name="onlyParallel">if True, just checks the face center; if false checks the edge points</param>
        /// <returns></returns>
        public static bool IsFaceOnPlane(Face face, Plane p, bool onlyParallel = false)
        {
            try
            {
                if (face != null && p != null)
                {

                    // Note that the flag works the other way from its name: false tests every edge
                    // point, true tests only the face center.
                    if (!onlyParallel)
                    {
                        
                        var edgesPoints = FaceUtils.GetPointsOfFaceEadges(face);
                        if (!CollectionUtils.IsNullOrEmptyIList(edgesPoints))
                        {
                            // All edge points must be within TRESHOLD. A face with no edge points
                            // falls through and returns false.
                            return edgesPoints.All(x => ProjectionUtils.PointProjectionOnPlane(p, x).DistanceTo(x) < TRESHOLD);
                        }
                    }
                    else
                    {
                        XYZ faceOrigin = FaceUtils.GetFaceCenter(face);
                        return ProjectionUtils.PointProjectionOnPlane(p, faceOrigin).DistanceTo(faceOrigin) < TRESHOLD;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Checks whether a curve is on the plane by AtleastOneEndPoint
        /// </summary>
        /// <param name="p">The plane</param>
        /// <param name="c">The curve</param>
        /// <returns></returns>
        public static bool IsCurveOnPlaneByAtleasOneEndPoint(Plane p, Curve c)
        {
            try
            {
                if (p != null && c != null)
                {
                    // The "true" argument to GetCurvePoints is passed as it is. Only one returned
                    // point needs to be near the plane.
                    var edgesPoints = CurveUtils.GetCurvePoints(c, true);
                    if (!CollectionUtils.IsNullOrEmptyIList(edgesPoints))
                    {
                        return edgesPoints.Any(x => ProjectionUtils.PointProjectionOnPlane(p, x).DistanceTo(x) < TRESHOLD);
                    }
                }
            }
            catch
            {
            }
            return false;
        }


        /// <summary>
        /// Checks whether a curve is on the plane
        /// </summary>
        /// <param name="p">The plane</param>
        /// <param name="c">The curve</param>
        /// <returns></returns>
        public static bool IsCurveOnPlane(Plane p, Curve c)
        {
            try
            {
                if(p != null && c != null)
                {
                    var edgesPoints = CurveUtils.GetCurvePoints(c, true);
                    if (!CollectionUtils.IsNullOrEmptyIList(edgesPoints))
                    {
                        // Every point from GetCurvePoints must be within TRESHOLD. A curve giving
                        // no points returns false.
                        return edgesPoints.All(x => ProjectionUtils.PointProjectionOnPlane(p, x).DistanceTo(x) < TRESHOLD);
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Computes the side of line related to the plane.
        /// 0 - when line is coplanar
        /// 1 - line is on the normal side of the plane
        /// -1 - line is on the opposite side of the plane's normal
        /// </summary>        
        /// <param name="plane">Plane</param>
        /// <param name="line">Line</param>
        /// <returns>0, 1 or -1</returns>
        public static int LineSideOfPlane(Plane plane, Line line)
        {            
            // Endpoints only: a line is 0 only when both ends are on the plane.
            int pointOneSide = PointSideOfPlane(plane, line.GetEndPoint(0));
            int pointTwoSide = PointSideOfPlane(plane, line.GetEndPoint(1));
            if(pointOneSide == 0 && pointTwoSide == 0) { return  0; }
            // A line crossing the plane reports 1 as soon as either end is on the normal side, so
            // -1 means neither end is on the normal side.
            if (pointOneSide == 1 || pointTwoSide == 1) { return 1; }
            return -1;
        }

        /// <summary>
        /// Computes the side of point related to the plane.
        /// 0 - when point is coplanar
        /// 1 - point is on the normal side of the plane
        /// -1 - point is on the opposite side of the plane's normal
        /// </summary>        
        /// <param name="plane">Plane</param>
        /// <param name="point">XYZ point</param>
        /// <returns>0, 1 or -1</returns>
        public static int PointSideOfPlane(Plane plane, XYZ point)
        {
            XYZ projectedPoint = ProjectionUtils.PointProjectionOnPlane(plane, point);
            // When the point is on the plane, this vector has zero length. The distance test below
            // returns 0 before the vector is used.
            XYZ vector = (point- projectedPoint).Normalize();   // direction vector
            var distance = point.DistanceTo(projectedPoint); // filter extremely small numbers
            if (DoubleUtilities.IsDoublesEqual(distance, 0)) { return 0; }
            // The direction is compared to plane.Normal with Revit's default tolerance, so for
            // unit normals the result is 1 on the normal side and -1 otherwise.
            if (vector.IsAlmostEqualTo(plane.Normal)) { return 1; }
            return -1;
        }


    }
}
