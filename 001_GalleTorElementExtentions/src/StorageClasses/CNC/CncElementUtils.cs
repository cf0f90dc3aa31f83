/*
 * Turns Revit family instances into CNCElement records and, for one analyzed member, builds one
 * new CNCElement for each other member whose curve intersects it. Each record carries the
 * connection type, the direction vector from the connection, end and middle flags, and the angle
 * between the two curves. ExtractLocationCurvesForTrussMembers handles raw instances.
 * GetIntersectingMembers expects elements whose CurveOfInstance and InstanceElement are set, and
 * passes connection classification to CncConnectionUtils.GetConnectionType.
 */
using GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses;
using GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses.Connections;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Geometry;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementExtentions.StorageClasses.CNC
{
    public static class CncElementUtils
    {
        /// <summary>
        /// Skips null instances and any instance for which CNCElement.Create returns null, and
        /// stamps every kept element with the same cncElementType. An exception ends the loop
        /// silently and returns the elements built so far, so the result can be shorter than the
        /// input with no sign of failure.
        /// </summary>
        public static List<CNCElement> ExtractLocationCurvesForTrussMembers(List<FamilyInstance> members, CNCElementType cncElementType)
        {
            List<CNCElement> extractedCncMembers = new List<CNCElement>();
            try
            {
                foreach (FamilyInstance member in members)
                {
                    if (null == member)
                    {
                        continue;
                    }
                    CNCElement cncMember = CNCElement.Create(member);
                    if (null == cncMember)
                    {
                        continue;
                    }
                    cncMember.MemberType = cncElementType;
                    extractedCncMembers.Add(cncMember);
                }
            }
            catch
            {
            }
            return extractedCncMembers;
        }

        /// <summary>
        /// Returns null when an exception is thrown, so callers must tell an empty list (no
        /// intersections) apart from null (failure). analyzedMemeber is used without a null check,
        /// so its curve and InstanceElement must be set.
        /// </summary>
        public static List<CNCElement> GetIntersectingMembers(CNCElement analyzedMemeber, List<CNCElement> allMembers, CncType cncExportType, bool includeIntersectionsWithSameDistance = true, bool includeEndToEndOnSameLine = false)
        {
            try
            {
                List<CNCElement> extractedCncMembers = new List<CNCElement>();

                XYZ AnalyzedStartPoint = CurveUtils.GetEndPoint(analyzedMemeber.CurveOfInstance, 0);
                XYZ AnalyzedEndPoint = CurveUtils.GetEndPoint(analyzedMemeber.CurveOfInstance, 1);

                includeEndToEndOnSameLine = true;
                foreach (CNCElement otherMember in allMembers)
                {
                    // Members without a curve or element are skipped. The analyzed member itself
                    // is excluded by comparing element ids, not references.
                    if (null == otherMember || null == otherMember.CurveOfInstance || null == otherMember.InstanceElement || otherMember.InstanceElement.Id == analyzedMemeber.InstanceElement.Id) //1st
                    {
                        continue;
                    }
                    if (!includeEndToEndOnSameLine && !IsIntersectionAllowed(otherMember.MemberType, analyzedMemeber.MemberType)) //2nd filter
                    {
                        continue;
                    }
                    XYZ OtherStartPoint = CurveUtils.GetEndPoint(otherMember.CurveOfInstance, 0);
                    XYZ OtherEndPoint = CurveUtils.GetEndPoint(otherMember.CurveOfInstance, 1);

                    // Tests each endpoint of one curve against the other curve with IsOnCurve, in
                    // both directions. When none matches and the other member is STUD_MIDDLE, the
                    // pair is flagged as middle-with-middle below.
                    bool endPointsOnSameLine = analyzedMemeber.CurveOfInstance.IsOnCurve(OtherStartPoint) || analyzedMemeber.CurveOfInstance.IsOnCurve(OtherEndPoint) || otherMember.CurveOfInstance.IsOnCurve(AnalyzedStartPoint) || otherMember.CurveOfInstance.IsOnCurve(AnalyzedEndPoint);
                    bool itersectingMiddleWithMiddle = false;
                    if (!endPointsOnSameLine && otherMember.MemberType == CNCElementType.STUD_MIDDLE)
                    {
                        itersectingMiddleWithMiddle = true;
                    }

                    // Members for which GetIntersectPointFirst gives no point are dropped, so only
                    // members that meet the analyzed curve reach the result.
                    XYZ intersection = analyzedMemeber.CurveOfInstance.GetIntersectPointFirst(otherMember.CurveOfInstance);
                    if (null == intersection)
                    {
                        continue;
                    }
                    // When includeIntersectionsWithSameDistance is false, a member meeting within
                    // 0.001 of an already collected PointOfInstance is skipped. Only the first
                    // member found at that spot is kept, and the order of allMembers decides which
                    // one.
                    if (!includeIntersectionsWithSameDistance && extractedCncMembers.Any(x => x.PointOfInstance.DistanceTo(intersection) < 0.001)) //skipping intersections that are at the exact same position
                    {
                        continue;
                    }
                    // The record keeps the analyzed member's ParentElement but takes the other
                    // member's element, type and curve. The intersection becomes its point, and it
                    // starts with command NONE and an empty string.
                    CNCElement extractedCncMember = new CNCElement(analyzedMemeber.ParentElement, otherMember.InstanceElement, otherMember.MemberType, otherMember.CurveOfInstance, intersection, CncCommand.NONE, "");
                    bool isIntersectingEndWithOther = false;

                    XYZ vectorFromConnection = null;
                    // GetConnectionType also returns two out values: the vector from the
                    // connection and whether an end of one member meets the other. Both are copied
                    // onto the record on the next lines.
                    extractedCncMember.TypeOfConnection = CncConnectionUtils.GetConnectionType(analyzedMemeber, otherMember, out vectorFromConnection, out isIntersectingEndWithOther, cncExportType, includeEndToEndOnSameLine);
                    extractedCncMember.VectorFromConnection = vectorFromConnection;
                    extractedCncMember.IsIntersectingEndWithOther = isIntersectingEndWithOther;
                    extractedCncMember.IsItersectingMidleWithMiddle = itersectingMiddleWithMiddle;
                    // Slope is taken from the analyzed member's start-to-end vector to the other
                    // member's start-to-end vector, so it depends on how both curves are oriented.
                    extractedCncMember.Slope = AngleUtils.GetRealAngle(VectorUtils.GetVector(AnalyzedStartPoint, AnalyzedEndPoint), VectorUtils.GetVector(OtherStartPoint, OtherEndPoint));
                    extractedCncMembers.Add(extractedCncMember);
                }
                return extractedCncMembers;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Accepts every pair of member types.
        /// </summary>
        public static bool IsIntersectionAllowed(CNCElementType first, CNCElementType second)
        {
            return true;
        }
    }
}
