using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Geometry;
using GalleTor.Utilities;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// BeamSystemUtils provides static methods that relate to Elements.
    /// </summary>
    public class BeamSystemUtils
    {
        /// <summary>
        /// Given BeamSystem element, get all of the beams
        /// as a Revit element set.
        /// </summary>
        /// <param name="beamSystem">beamSystem</param>
        /// <returns>Revit element set</returns>
        public static ElementSet GetAllBeamsAsElementSet(BeamSystem beamSystem)
        {
            // Stays null when the system has no beams or none resolve to elements, so callers must
            // check for null, not for an empty set.
            ElementSet elemSetBeams = null;

            // Any exception is swallowed, and whatever was built so far is returned: null, or a
            // partly filled set.
            try
            {
                ICollection<ElementId> arrBeamIds = beamSystem.GetBeamIds();
                if (null != arrBeamIds && arrBeamIds.Count > 0)
                {

                    foreach (ElementId idBeam in arrBeamIds)
                    {
                        if (null != idBeam)
                        {
                            Element elemBeam = CollectorUtils.GetElement(beamSystem.Document, idBeam);
                            if (null != elemBeam)
                            {
                                // The set is created only once the first beam is found, so an
                                // empty result is returned as null rather than as an empty set.
                                if (null == elemSetBeams)
                                {
                                    elemSetBeams = new ElementSet();
                                }

                                elemSetBeams.Insert(elemBeam);
                            }
                        }
                    }
                }
            }
            catch
            {

            }

            return elemSetBeams;
        }



        /// <summary>
        /// Filter the beams returning 
        /// any Beam System who's Beam Type is from
        /// a Family with its type starting with the desired
        /// Beams Family Name Start.
        /// </summary>
        /// <param name="beamSystems">beamSystems</param>
        /// <param name="desiredBeamsFamilyNameStart">desiredBeamsFamilyNameStart</param>
        /// <returns>List of Beam Systems, matching desiredBeamsFamilyNameStart</returns>
        public static List<Element> FilterBeamSystemsList(List<Element> beamSystems, string desiredBeamsFamilyNameStart)
        {
            try
            {
                // A null or empty list, or a blank prefix, skips filtering and ends in an empty
                // list.
                if (false == CollectionUtils.IsNullOrEmpty(beamSystems) &&
                    false == string.IsNullOrWhiteSpace(desiredBeamsFamilyNameStart))
                {
                    // FindAll builds a new list in the input order. Null entries, elements that
                    // are not beam systems, and systems without a beam type or family are dropped.
                    return beamSystems.FindAll(x => 
                        null != x && x is BeamSystem &&
                        null != (x as BeamSystem).BeamType &&
                        null != (x as BeamSystem).BeamType.Family &&
                        StringUtils.CompareByLeft(
                            (x as BeamSystem).BeamType.Family.Name,
                            desiredBeamsFamilyNameStart)
                            );
                }
            }
            catch
            {

            }

            // Every failure path returns a fresh empty list, never null.
            return new List<Element>();
        }



        /// <summary>
        /// Get normal and origin directly from Beam System Profile.
        /// </summary>
        /// <param name="objBeamSystem">objBeamSystem</param>
        /// <param name="normal">normal</param>
        /// <param name="origin">origin</param>
        public static void GetPlaneInfo(BeamSystem objBeamSystem, ref XYZ normal, ref XYZ origin)
        {
            // The profile must hold at least one curve, because its first curve gives both the X
            // direction and the origin.
            CurveArray curves = objBeamSystem.Profile;

            // Get vector of first curve delta of its endpoints, since it exists and the Plane is always defined along the X Axis.
            XYZ tangentX = CurveUtils.GetEndPoint(curves.get_Item(0), 1) - CurveUtils.GetEndPoint(curves.get_Item(0), 0);
            // X is normalized so that IsAlmostEqualTo compares it to the other curve directions as
            // a unit vector.
            tangentX = tangentX.Normalize();

            // Get vector of corresponding curve whose vector is not same as X Curve.
            XYZ tangentY = new XYZ();
            foreach (Curve curve in curves)
            {
                tangentY = VectorUtils.GetVectorOfCurve(curve);
                // The first curve matches X itself, so the loop stops at the first curve whose
                // direction differs. Its cross product with X spans the profile plane.
                if (false == tangentX.IsAlmostEqualTo(tangentY)) break;
            }

            // Use X curve's Vector to get corresponding on other Curve. Set normal as cross product X and Y.
            XYZ tangentZ = tangentX.CrossProduct(tangentY);

            // If the Z axis of the normal vector is negative, negate the vector and use the result.
            if (0 > tangentZ.Z) tangentZ *= -1;            

            // Normalize Normal.
            tangentZ = tangentZ.Normalize();

            // Set origin as the first start curve start point.
            XYZ ptOrigin = CurveUtils.GetEndPoint(curves.get_Item(0), 0);

            // set out values.
            normal = tangentZ;
            origin = ptOrigin;
        }



        /// <summary>
        /// Calculate the beam system slope angle,
        /// as pitch in radians.
        /// </summary>
        /// <param name="oBeamSystem">Beam System</param>
        /// <returns>Pitch in radians</returns>
        public static double SlopeAngle(BeamSystem oBeamSystem)
        {
            XYZ vecNormal = null;
            XYZ vecOrigin = null;
            // Both refs start as null and are always overwritten by GetPlaneInfo.
            BeamSystemUtils.GetPlaneInfo(oBeamSystem, ref vecNormal, ref vecOrigin);
            return BeamSystemUtils.SlopeAngle(vecNormal);
        }



        /// <summary>
        /// Calculate the pitch of a plane from its normal,
        /// as the complement of the normal's slope angle.
        /// </summary>
        /// <param name="normal">Plane normal</param>
        /// <returns>Pitch in radians</returns>
        public static double SlopeAngle(XYZ normal)
        {
            double dSlopeAngleRadians = AngleUtils.SlopeAngle(normal); // Theta
            // Pitch is the complement of the normal's slope angle. For example, theta = pi/3 gives
            // a pitch of pi/6, and theta = pi/2 gives 0.
            double dPitchRadians = Math.PI / 2 - dSlopeAngleRadians;
            return dPitchRadians;
        }
    }
}
