using Autodesk.Revit.DB;
using GalleTor.Geometry;
using System;

namespace GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses.Connections
{
    /// <summary>
    /// Classifies the joint of two truss members from their location curves.
    /// </summary>
    public static class CncConnectionUtils
    {
        // Same limit as the on-curve and same-point tests of CncElementUtils.
        private const double JointTolerance = 0.001;

        /// <summary>
        /// The joint type of the pair, the same whichever member comes first (but for two equally
        /// steep crossing studs, where analyzedMember leads). The joint is where an end of one
        /// meets an end of the other, else where the curves cross. vectorFromConnection is the unit
        /// vector from the joint along otherMember toward its far end (the farther one when the
        /// joint is in its middle); isIntersectingEndWithOther tells that an end of analyzedMember
        /// is at the joint. End to end on one line gives EEPP or EESS only when
        /// includeEndToEndOnSameLine is set. Pairs that no type describes (no joint, two studs end
        /// to end, a plate end on another plate's middle, a plate and a stud on one line) and any
        /// exception give INVALID. cncExportType does not change the joint type.
        /// </summary>
        public static CncConnectionType GetConnectionType(CNCElement analyzedMember, CNCElement otherMember, out XYZ vectorFromConnection, out bool isIntersectingEndWithOther, CncType cncExportType, bool includeEndToEndOnSameLine)
        {
            vectorFromConnection = null;
            isIntersectingEndWithOther = false;
            try
            {
                Curve analyzedCurve = analyzedMember.CurveOfInstance;
                Curve otherCurve = otherMember.CurveOfInstance;
                XYZ joint = GetJointPoint(analyzedCurve, otherCurve);
                if (null == joint)
                {
                    return CncConnectionType.INVALID;
                }

                int analyzedEnd = GetEndIndexAtPoint(analyzedCurve, joint);
                int otherEnd = GetEndIndexAtPoint(otherCurve, joint);
                isIntersectingEndWithOther = analyzedEnd >= 0;
                vectorFromConnection = GetVectorFromJoint(otherCurve, joint, otherEnd);

                bool analyzedIsStud = analyzedMember.MemberType.IsStud();
                bool otherIsStud = otherMember.MemberType.IsStud();

                // Parallel curves through one point lie on one line.
                if (CurveUtils.IsCollinearCurves(analyzedCurve, otherCurve))
                {
                    if (!includeEndToEndOnSameLine || analyzedEnd < 0 || otherEnd < 0 || analyzedIsStud != otherIsStud)
                    {
                        return CncConnectionType.INVALID;
                    }
                    return analyzedIsStud ? CncConnectionType.EESS : CncConnectionType.EEPP;
                }

                if (!analyzedIsStud && !otherIsStud)
                {
                    return analyzedEnd >= 0 && otherEnd >= 0 ? CncConnectionType.PE_PE : CncConnectionType.INVALID;
                }

                // The stud of the name's first part: the only stud, or of two studs the one the
                // joint is in the middle of, or of two crossing studs the steeper one.
                bool analyzedIsFirst;
                if (analyzedIsStud && otherIsStud)
                {
                    if (analyzedEnd >= 0 && otherEnd >= 0)
                    {
                        return CncConnectionType.INVALID;
                    }
                    if (analyzedEnd < 0 && otherEnd < 0)
                    {
                        analyzedIsFirst = Math.Abs(VectorUtils.GetVectorOfCurve(analyzedCurve).Z) >= Math.Abs(VectorUtils.GetVectorOfCurve(otherCurve).Z);
                    }
                    else
                    {
                        analyzedIsFirst = analyzedEnd < 0;
                    }
                }
                else
                {
                    analyzedIsFirst = analyzedIsStud;
                }

                Curve studCurve = analyzedIsFirst ? analyzedCurve : otherCurve;
                Curve secondCurve = analyzedIsFirst ? otherCurve : analyzedCurve;
                int studEnd = analyzedIsFirst ? analyzedEnd : otherEnd;
                int secondEnd = analyzedIsFirst ? otherEnd : analyzedEnd;
                bool secondIsStud = analyzedIsFirst ? otherIsStud : analyzedIsStud;
                bool isLipCut = IsReachingBelow(GetVectorFromJoint(studCurve, joint, studEnd), VectorUtils.GetVectorOfCurve(secondCurve));

                if (studEnd >= 0)
                {
                    // Only a plate meets a stud end here, as the stud was chosen above.
                    bool isBottomEnd = IsBottomEnd(studCurve, studEnd);
                    if (secondEnd >= 0)
                    {
                        if (isBottomEnd)
                        {
                            return isLipCut ? CncConnectionType.SBE_PEL : CncConnectionType.SBE_PEN;
                        }
                        return isLipCut ? CncConnectionType.STE_PEL : CncConnectionType.STE_PEN;
                    }
                    if (isBottomEnd)
                    {
                        return isLipCut ? CncConnectionType.SBE_PML : CncConnectionType.SBE_PMN;
                    }
                    return isLipCut ? CncConnectionType.STE_PML : CncConnectionType.STE_PMN;
                }

                if (secondIsStud)
                {
                    if (secondEnd == 0)
                    {
                        return isLipCut ? CncConnectionType.SM_SSEL : CncConnectionType.SM_SSEN;
                    }
                    if (secondEnd == 1)
                    {
                        return isLipCut ? CncConnectionType.SM_SEEL : CncConnectionType.SM_SEEN;
                    }
                    return isLipCut ? CncConnectionType.SM_SML : CncConnectionType.SM_SMN;
                }
                if (secondEnd == 0)
                {
                    return isLipCut ? CncConnectionType.SM_PSEL : CncConnectionType.SM_PSEN;
                }
                if (secondEnd == 1)
                {
                    return isLipCut ? CncConnectionType.SM_PEEL : CncConnectionType.SM_PEEN;
                }
                return isLipCut ? CncConnectionType.SM_PML : CncConnectionType.SM_PMN;
            }
            catch
            {
            }
            return CncConnectionType.INVALID;
        }

        /// <summary>
        /// An end of the first curve on an end of the second, else the first point where the curves
        /// cross; null when they do not meet.
        /// </summary>
        private static XYZ GetJointPoint(Curve first, Curve second)
        {
            for (int i = 0; i < 2; i++)
            {
                XYZ end = CurveUtils.GetEndPoint(first, i);
                if (GetEndIndexAtPoint(second, end) >= 0)
                {
                    return end;
                }
            }
            return IntersectionUtils.GetCurvesIntersectionPoint(first, second);
        }

        /// <summary>
        /// 0 or 1 for the end of the curve at the point, -1 when the point lies in its middle.
        /// </summary>
        private static int GetEndIndexAtPoint(Curve curve, XYZ point)
        {
            for (int i = 0; i < 2; i++)
            {
                if (CurveUtils.GetEndPoint(curve, i).DistanceTo(point) < JointTolerance)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// From the joint toward the other end, or toward the farther end when the joint lies in the
        /// middle of the curve.
        /// </summary>
        private static XYZ GetVectorFromJoint(Curve curve, XYZ joint, int endAtJoint)
        {
            int farEnd;
            if (endAtJoint >= 0)
            {
                farEnd = (endAtJoint + 1) % 2;
            }
            else
            {
                farEnd = CurveUtils.GetEndPoint(curve, 0).DistanceTo(joint) > CurveUtils.GetEndPoint(curve, 1).DistanceTo(joint) ? 0 : 1;
            }
            return VectorUtils.GetVector(joint, CurveUtils.GetEndPoint(curve, farEnd));
        }

        /// <summary>
        /// True when the reaching vector, taken square to the line, points down; a level result (a
        /// vertical line, or members lying flat) counts as below.
        /// </summary>
        private static bool IsReachingBelow(XYZ reaching, XYZ lineDirection)
        {
            XYZ square = reaching - lineDirection.Multiply(reaching.DotProduct(lineDirection));
            return square.Z <= JointTolerance;
        }

        /// <summary>
        /// The lower end of the stud is its bottom end; of a level stud, the start end.
        /// </summary>
        private static bool IsBottomEnd(Curve studCurve, int endIndex)
        {
            double endZ = CurveUtils.GetEndPoint(studCurve, endIndex).Z;
            double otherZ = CurveUtils.GetEndPoint(studCurve, (endIndex + 1) % 2).Z;
            if (Math.Abs(endZ - otherZ) < JointTolerance)
            {
                return endIndex == 0;
            }
            return endZ < otherZ;
        }
    }
}
