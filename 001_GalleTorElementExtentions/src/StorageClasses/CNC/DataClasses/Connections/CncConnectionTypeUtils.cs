/*
 * Maps a classified connection between two CNC members to the ordered list of machine commands for
 * one of them, and groups connection types into families through membership predicates. Most
 * connection types map to a fixed command sequence that depends only on whether the member is a
 * stud. The PE_PE case instead works the commands out from geometry: it finds which ends of the
 * two curves touch, measures the angle between them in a plane built from LeftDirection, and looks
 * for nearby stud end connections through IsEndToEndConnection. Each predicate is a plain test of
 * whether a value belongs to a fixed set of CncConnectionType values.
 */
using Autodesk.Revit.DB;
using GalleTor.Geometry;
using System;
using System.Collections.Generic;
using GalleTor.ElementUtils.StorageClasses;
using System.Linq;
using GalleTor.Revit.UnitUtilities;

namespace GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses.Connections
{
    public static class CncConnectionTypeUtils
    {
        /// <summary>
        /// Always returns a list, possibly empty. INVALID and unlisted types add nothing, and an
        /// exception returns whatever was added before it. Every listed case adds Dimple first, so
        /// a non-empty result always starts with Dimple. LeftDirection, connectedMember and
        /// member.ConnectedElements are read only in the PE_PE case.
        /// </summary>
        public static List<CncCommand> GetCncCommandsFromConnection(CncConnectionType connection, bool isStud, CNCElement member, CNCElement connectedMember, XYZ LeftDirection)
        {
            List<CncCommand> commandsOFMember = new List<CncCommand>();
            try
            {
                switch (connection)
                {
                    case CncConnectionType.PE_PE:
                        //analyze which ends connectes
                        List<Tuple<double, int>> distances = new List<Tuple<double, int>>();
                        // Each of the four end-to-end distances is paired with the index of
                        // member's end involved, so the shortest one tells which end of member
                        // touches connectedMember. Example: if member end 1 is 0 from
                        // connectedMember end 0 and the rest are farther, the index is 1. On a tie
                        // the first listed pair wins, since OrderBy is stable.
                        distances.Add(new Tuple<double, int>(CurveUtils.GetEndPoint(member.CurveOfInstance, 0).DistanceTo(CurveUtils.GetEndPoint(connectedMember.CurveOfInstance, 0)), 0));
                        distances.Add(new Tuple<double, int>(CurveUtils.GetEndPoint(member.CurveOfInstance, 0).DistanceTo(CurveUtils.GetEndPoint(connectedMember.CurveOfInstance, 1)), 0));
                        distances.Add(new Tuple<double, int>(CurveUtils.GetEndPoint(member.CurveOfInstance, 1).DistanceTo(CurveUtils.GetEndPoint(connectedMember.CurveOfInstance, 0)), 1));
                        distances.Add(new Tuple<double, int>(CurveUtils.GetEndPoint(member.CurveOfInstance, 1).DistanceTo(CurveUtils.GetEndPoint(connectedMember.CurveOfInstance, 1)), 1));
                        int connectionFoundAtEndIndex = distances.OrderBy(x => x.Item1).First().Item2; //get the one with shortest distance

                        // This is member's own curve vector, compared below with a vector running
                        // from member's touching end to its far end.
                        XYZ memberDirectionFromConnectionPoint = VectorUtils.GetVectorOfCurve(member.CurveOfInstance);

                        // (index + 1) % 2 picks the opposite end: 0 gives 1 and 1 gives 0. Both
                        // points come from member's curve, not connectedMember's.
                        XYZ connectedMemberDirection = VectorUtils.GetVector(CurveUtils.GetEndPoint(member.CurveOfInstance, connectionFoundAtEndIndex), CurveUtils.GetEndPoint(member.CurveOfInstance, (connectionFoundAtEndIndex + 1) % 2));

                        bool isSameDirection = false;
                        // isSameDirection holds when member's curve vector equals, per
                        // IsVectorsEqual, the vector from the touching end to the far end.
                        if (VectorUtils.IsVectorsEqual(memberDirectionFromConnectionPoint, connectedMemberDirection))
                        {
                            isSameDirection = true;
                        }
                        // Only plane.Normal is used later. With LeftDirection = (1,0,0), the
                        // normal is (1,0,0) × (0,0,1) = (0,-1,0).
                        Plane plane = new Plane((LeftDirection.CrossProduct(XYZ.BasisZ)), XYZ.Zero); // the right vector

                        // The same four distances as above, but now tagged with connectedMember's
                        // end index, so zeroPoint is the end of connectedMember that touches
                        // member.
                        distances = new List<Tuple<double, int>>();
                        distances.Add(new Tuple<double, int>(CurveUtils.GetEndPoint(member.CurveOfInstance, 0).DistanceTo(CurveUtils.GetEndPoint(connectedMember.CurveOfInstance, 0)), 0));
                        distances.Add(new Tuple<double, int>(CurveUtils.GetEndPoint(member.CurveOfInstance, 0).DistanceTo(CurveUtils.GetEndPoint(connectedMember.CurveOfInstance, 1)), 1));
                        distances.Add(new Tuple<double, int>(CurveUtils.GetEndPoint(member.CurveOfInstance, 1).DistanceTo(CurveUtils.GetEndPoint(connectedMember.CurveOfInstance, 0)), 0));
                        distances.Add(new Tuple<double, int>(CurveUtils.GetEndPoint(member.CurveOfInstance, 1).DistanceTo(CurveUtils.GetEndPoint(connectedMember.CurveOfInstance, 1)), 1));
                        int zeroPoint = distances.OrderBy(x => x.Item1).First().Item2; //get the one with shortest distance

                        // zeroPointPoint runs from connectedMember's touching end to its far end.
                        // When the curve vector equals it, toRotatePoint is reversed.
                        XYZ toRotatePoint = VectorUtils.GetVectorOfCurve(connectedMember.CurveOfInstance);
                        XYZ zeroPointPoint = VectorUtils.GetVector(CurveUtils.GetEndPoint(connectedMember.CurveOfInstance, zeroPoint), CurveUtils.GetEndPoint(connectedMember.CurveOfInstance, (zeroPoint + 1) % 2));

                        if (VectorUtils.IsVectorsEqual(toRotatePoint, zeroPointPoint))
                        {
                            toRotatePoint = toRotatePoint.Negate();
                        }

                        // normalAngle compares member's direction with the same vector passed
                        // through GetXYZWithZ with 0. rightAngle below does the same for
                        // toRotatePoint, and the two are compared to choose between Notch or
                        // Lip_Cut and Swage.
                        double normalAngle = AngleUtils.GetMinAngle(memberDirectionFromConnectionPoint, PointUtils.GetXYZWithZ(memberDirectionFromConnectionPoint, 0));

                        XYZ normalRight = memberDirectionFromConnectionPoint.CrossProduct(toRotatePoint).Normalize();
                        normalRight = connectedMemberDirection.CrossProduct(zeroPointPoint).Negate().Normalize();

                        double angle = 0.0;

                        if (isSameDirection)
                        {
                            angle = connectedMemberDirection.AngleOnPlaneTo(zeroPointPoint, normalRight);
                        }
                        else
                        {
                            angle = zeroPointPoint.AngleOnPlaneTo(connectedMemberDirection, normalRight);
                        }

                        // This branch sets the angle that the commands depend on, measured about
                        // plane.Normal. A positive dot product with LeftDirection measures from
                        // member's direction to zeroPointPoint; otherwise the order is reversed.
                        // Revit's AngleOnPlaneTo returns a value in [0, 2π).
                        if (LeftDirection.DotProduct(connectedMemberDirection) > 0) //isRight
                        {
                            angle = connectedMemberDirection.AngleOnPlaneTo(zeroPointPoint, plane.Normal);
                        }
                        else
                        {
                            angle = zeroPointPoint.AngleOnPlaneTo(connectedMemberDirection, plane.Normal);
                        }

                        double rightAngle = AngleUtils.GetMinAngle(toRotatePoint, PointUtils.GetXYZWithZ(toRotatePoint, 0));

                        // Splits the full turn in half. Example: a quarter turn (about 1.571) is
                        // in range, three quarters (about 4.712) is not.
                        bool isInRange = angle < System.Math.PI;

                        bool startEndNotch = false;
                        // A null ConnectedElements throws here, and the method returns an empty
                        // list because Dimple is added only after this block. With a single
                        // connected element, startEndNotch stays false.
                        if (member.ConnectedElements.Count > 1)
                        {
                            List<CNCElement> connectedsEqualStuds = member.ConnectedElements.FindAll(x => x.MemberType.IsStud());
                            if (connectedsEqualStuds.Count > 0)
                            {
                                // Keeps studs whose PointOfInstance lies within 0.06 of
                                // connectedMember's point. Any one of them with an end-to-end
                                // connection type turns startEndNotch on.
                                connectedsEqualStuds = connectedsEqualStuds.FindAll(x => x.PointOfInstance.DistanceTo(connectedMember.PointOfInstance) < 0.06).ToList(); //magical constant whether the spacing on the stud is proper
                                startEndNotch = connectedsEqualStuds.Any(x => IsEndToEndConnection(x.TypeOfConnection));
                            }
                        }

                        // After Dimple, a nearby end-to-end stud gives Lip_Cut on either side of
                        // π. Otherwise, normalAngle < rightAngle gives Notch in range and Lip_Cut
                        // out of range, and a larger or equal normalAngle gives Swage on both
                        // sides. Exactly two commands are produced.
                        commandsOFMember.Add(CncCommand.Dimple);
                        if (isInRange)
                        {
                            if (!startEndNotch)
                            {
                                if (normalAngle < rightAngle)
                                {
                                    commandsOFMember.Add(CncCommand.Notch);
                                }
                                else
                                {
                                    commandsOFMember.Add(CncCommand.Swage);
                                }
                            }
                            else
                            {
                                commandsOFMember.Add(CncCommand.Lip_Cut);
                            }
                        }
                        else
                        {
                            if (!startEndNotch)
                            {
                                if (normalAngle < rightAngle)
                                {
                                    commandsOFMember.Add(CncCommand.Lip_Cut);
                                }
                                else
                                {
                                    commandsOFMember.Add(CncCommand.Swage);
                                }
                            }
                            else
                            {
                                commandsOFMember.Add(CncCommand.Lip_Cut);
                            }
                        }
                        break;
                    // EESS and EEPP share one case: a single Dimple, whether or not the member is
                    // a stud.
                    case CncConnectionType.EESS:
                    case CncConnectionType.EEPP:
                        commandsOFMember.Add(CncCommand.Dimple);
                        break;
                    // In all eight SBE_ and STE_ cases that follow, a stud gets Dimple, Swage and
                    // End_Truss. A non-stud gets Dimple plus Lip_Cut when the type name ends in L,
                    // and Dimple plus Notch when it ends in N.
                    case CncConnectionType.SBE_PEL:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Lip_Cut);
                        }
                        break;
                    case CncConnectionType.SBE_PEN:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Notch);
                        }
                        break;
                    case CncConnectionType.STE_PEL:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Lip_Cut);
                        }
                        break;
                    case CncConnectionType.STE_PEN:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Notch);
                        }
                        break;
                    // The PM variants follow the same split as the PE ones above; only the
                    // connection type differs.
                    case CncConnectionType.SBE_PML:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Lip_Cut);
                        }
                        break;
                    case CncConnectionType.SBE_PMN:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Notch);
                        }
                        break;
                    case CncConnectionType.STE_PML:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Lip_Cut);
                        }
                        break;
                    case CncConnectionType.STE_PMN:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Notch);
                        }
                        break;
                    // For the SM_ SE and EE types, P and S variants alike, a stud gets Dimple and
                    // Swage only. A non-stud gets Dimple, Lip_Cut, Notch and End_Truss, with no
                    // difference between the L and N suffixes.
                    case CncConnectionType.SM_PSEL:
                    case CncConnectionType.SM_SSEL:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Lip_Cut);
                            commandsOFMember.Add(CncCommand.Notch);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        break;
                    case CncConnectionType.SM_PSEN:
                    case CncConnectionType.SM_SSEN:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Lip_Cut);
                            commandsOFMember.Add(CncCommand.Notch);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        break;
                    case CncConnectionType.SM_PEEL:
                    case CncConnectionType.SM_SEEL:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Lip_Cut);
                            commandsOFMember.Add(CncCommand.Notch);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        break;
                    case CncConnectionType.SM_PEEN:
                    case CncConnectionType.SM_SEEN:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Lip_Cut);
                            commandsOFMember.Add(CncCommand.Notch);
                            commandsOFMember.Add(CncCommand.End_Truss);
                        }
                        break;
                    // The SM_ middle types differ from the SE and EE ones only in leaving out
                    // End_Truss for the non-stud member.
                    case CncConnectionType.SM_PML:
                    case CncConnectionType.SM_SML:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Lip_Cut);
                            commandsOFMember.Add(CncCommand.Notch);
                        }
                        break;
                    case CncConnectionType.SM_PMN:
                    case CncConnectionType.SM_SMN:
                        if (isStud)
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Swage);
                        }
                        else
                        {
                            commandsOFMember.Add(CncCommand.Dimple);
                            commandsOFMember.Add(CncCommand.Lip_Cut);
                            commandsOFMember.Add(CncCommand.Notch);
                        }
                        break;
                    // INVALID and any value not listed add nothing, so the caller gets an empty
                    // list.
                    case CncConnectionType.INVALID:
                    default:
                        {
                            break;
                        }
                }
            }
            catch
            {
            }
            return commandsOFMember;
        }

        /// <summary>
        /// True for seven values: the four SBE_/STE_ PE types, EEPP and EESS through
        /// IsEndToEndOnSameLineConnection, and PE_PE. GetCncCommandsFromConnection uses this to
        /// detect nearby stud end connections.
        /// </summary>
        public static bool IsEndToEndConnection(CncConnectionType connection)
        {
            try
            {
                if (connection == CncConnectionType.SBE_PEL ||
                    connection == CncConnectionType.SBE_PEN ||
                    connection == CncConnectionType.STE_PEL ||
                    connection == CncConnectionType.STE_PEN ||
                    CncConnectionTypeUtils.IsEndToEndOnSameLineConnection(connection) ||
                    connection == CncConnectionType.PE_PE)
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
        /// True only for the six SM_S types (SSEL, SSEN, SEEL, SEEN, SML, SMN). Their SM_P
        /// counterparts return false.
        /// </summary>
        public static bool IsStudWithStudConnection(CncConnectionType connection)
        {
            try
            {
                if (connection == CncConnectionType.SM_SSEL ||
                    connection == CncConnectionType.SM_SSEN ||
                    connection == CncConnectionType.SM_SEEL ||
                    connection == CncConnectionType.SM_SEEN ||
                    connection == CncConnectionType.SM_SML ||
                    connection == CncConnectionType.SM_SMN)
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
        /// True only for EEPP and EESS, the two types for which GetCncCommandsFromConnection
        /// produces a single Dimple.
        /// </summary>
        public static bool IsEndToEndOnSameLineConnection(CncConnectionType connection)
        {

            try
            {

                if (connection == CncConnectionType.EEPP ||
                    connection == CncConnectionType.EESS)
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
        /// Twelve values: the four SBE_/STE_ PM types plus the eight SM_ SE and EE types. SM_
        /// middle types, PE types and PE_PE return false.
        /// </summary>
        internal static bool IsEndPointToMiddleConnection(CncConnectionType cncConnectionType)
        {
            try
            {
                if (cncConnectionType == CncConnectionType.SBE_PML ||
                    cncConnectionType == CncConnectionType.SBE_PMN ||
                    cncConnectionType == CncConnectionType.STE_PML ||
                    cncConnectionType == CncConnectionType.STE_PMN ||
                    cncConnectionType == CncConnectionType.SM_PSEL ||
                    cncConnectionType == CncConnectionType.SM_PSEN ||
                    cncConnectionType == CncConnectionType.SM_PEEL ||
                    cncConnectionType == CncConnectionType.SM_PEEN ||
                    cncConnectionType == CncConnectionType.SM_SSEL ||
                    cncConnectionType == CncConnectionType.SM_SSEN ||
                    cncConnectionType == CncConnectionType.SM_SEEL ||
                    cncConnectionType == CncConnectionType.SM_SEEN)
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
        /// Only the four L-suffixed SM_ SE and EE types, P and S alike; their N counterparts return
        /// false.
        /// </summary>
        internal static bool IsPlateSwageConnection(CncConnectionType cncConnectionType)
        {
            try
            {
                if (cncConnectionType == CncConnectionType.SM_PEEL ||
                    cncConnectionType == CncConnectionType.SM_PSEL ||
                    cncConnectionType == CncConnectionType.SM_SEEL ||
                    cncConnectionType == CncConnectionType.SM_SSEL)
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
        /// The four SBE_/STE_ PM types plus the four SM_S SE and EE types. The SM_P variants are
        /// not included.
        /// </summary>
        internal static bool IsStudStartEndSwageConnection(CncConnectionType cncConnectionType)
        {
            try
            {
                if (cncConnectionType == CncConnectionType.SBE_PML ||
                    cncConnectionType == CncConnectionType.SBE_PMN ||
                    cncConnectionType == CncConnectionType.STE_PML ||
                    cncConnectionType == CncConnectionType.STE_PMN ||
                    cncConnectionType == CncConnectionType.SM_SSEL ||
                    cncConnectionType == CncConnectionType.SM_SSEN ||
                    cncConnectionType == CncConnectionType.SM_SEEL ||
                    cncConnectionType == CncConnectionType.SM_SEEN)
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
        /// The eight SM_ SE and EE types, P and S, L and N. IsPlateLipCutStartendConnection and
        /// IsPlateEndToMiddleConnection list this same set separately, so a change to one does not
        /// carry over to the others.
        /// </summary>
        internal static bool IsPlateStartNotchConnection(CncConnectionType cncConnectionType)
        {
            try
            {
                if (cncConnectionType == CncConnectionType.SM_PSEL ||
                    cncConnectionType == CncConnectionType.SM_PSEN ||
                    cncConnectionType == CncConnectionType.SM_PEEL ||
                    cncConnectionType == CncConnectionType.SM_PEEN ||
                    cncConnectionType == CncConnectionType.SM_SSEL ||
                    cncConnectionType == CncConnectionType.SM_SSEN ||
                    cncConnectionType == CncConnectionType.SM_SEEL ||
                    cncConnectionType == CncConnectionType.SM_SEEN)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        public static bool IsPlateLipCutStartendConnection(CncConnectionType cncConnectionType)
        {
            try
            {
                if (cncConnectionType == CncConnectionType.SM_PSEL ||
                    cncConnectionType == CncConnectionType.SM_PSEN ||
                    cncConnectionType == CncConnectionType.SM_PEEL ||
                    cncConnectionType == CncConnectionType.SM_PEEN ||
                    cncConnectionType == CncConnectionType.SM_SSEL ||
                    cncConnectionType == CncConnectionType.SM_SSEN ||
                    cncConnectionType == CncConnectionType.SM_SEEL ||
                    cncConnectionType == CncConnectionType.SM_SEEN)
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
        /// The four SM_ middle types, P and S, which GetCncCommandsFromConnection handles without
        /// End_Truss.
        /// </summary>
        public static bool IsMiddleToMiddleConnection(CncConnectionType connection)
        {
            try
            {
                if (connection == CncConnectionType.SM_PML ||
                    connection == CncConnectionType.SM_PMN ||
                    connection == CncConnectionType.SM_SML ||
                    connection == CncConnectionType.SM_SMN)
                {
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

        internal static bool IsPlateEndToMiddleConnection(CncConnectionType cncConnectionType)
        {
            try
            {
                if (
                    cncConnectionType == CncConnectionType.SM_PSEL ||
                    cncConnectionType == CncConnectionType.SM_PSEN ||
                    cncConnectionType == CncConnectionType.SM_PEEL ||
                    cncConnectionType == CncConnectionType.SM_PEEN ||
                    cncConnectionType == CncConnectionType.SM_SSEL ||
                    cncConnectionType == CncConnectionType.SM_SSEN ||
                    cncConnectionType == CncConnectionType.SM_SEEL ||
                    cncConnectionType == CncConnectionType.SM_SEEN)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
    }
}
