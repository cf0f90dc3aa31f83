using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;

namespace GalleTor.Revit.Extentions.BID.WallJoins
{
    /// <summary>
    /// Finds the joins of walls from the walls Revit reports at their ends: a wall joined at one of its
    /// ends to an end of the other is an EndToEnd connection, one joined to the other's side a TType.
    /// </summary>
    public static class WallConnections
    {
        /// <summary>
        /// Adds the joins at one end of the wall.
        /// </summary>
        public static void InvestigateWallsConnectionsOneEnd(ref List<WallsToConnectJoin> wallConnections, Wall wall, WallEndType endType)
        {
            foreach (WallsToConnectJoin wtc in GetConnectionsAtEnd(wall, endType))
            {
                wallConnections.Add(wtc);
            }
        }

        /// <summary>
        /// Adds the joins at both ends of the wall and those of walls whose ends join its side; a join
        /// between two selected walls is added once.
        /// </summary>
        public static void InvestigateWallsConnections22(ref List<WallsToConnectJoin> wallConnections, Wall wall, List<Wall> selectedWalls)
        {
            List<WallsToConnectJoin> found = new List<WallsToConnectJoin>();

            found.AddRange(GetConnectionsAtEnd(wall, WallEndType.Start));
            found.AddRange(GetConnectionsAtEnd(wall, WallEndType.End));

            foreach (Wall other in new FilteredElementCollector(wall.Document).OfClass(typeof(Wall)).Cast<Wall>())
            {
                if (other.Id == wall.Id)
                {
                    continue;
                }

                foreach (WallEndType otherEnd in new[] { WallEndType.Start, WallEndType.End })
                {
                    found.AddRange(GetConnectionsAtEnd(other, otherEnd).Where(x => x.connectionType == WallConnectionType.TType && x.Wall1.Id == wall.Id));
                }
            }

            foreach (WallsToConnectJoin wtc in found)
            {
                Wall partner = wtc.Wall0.Id == wall.Id ? wtc.Wall1 : wtc.Wall0;

                if (selectedWalls.Exists(x => x.Id == partner.Id) && wallConnections.Exists(x => x.IsSameJoin(wtc)))
                {
                    continue;
                }

                wallConnections.Add(wtc);
            }
        }

        private static List<WallsToConnectJoin> GetConnectionsAtEnd(Wall wall, WallEndType endType)
        {
            List<WallsToConnectJoin> connections = new List<WallsToConnectJoin>();

            LocationCurve lc = LocationUtils.GetLocationCurve(wall);

            if (lc == null || !WallUtilities.IsWallEndValid(endType))
            {
                return connections;
            }

            foreach (Element element in lc.get_ElementsAtJoin((int)endType))
            {
                Wall other = element as Wall;

                if (other == null || other.Id == wall.Id)
                {
                    continue;
                }

                WallsToConnectJoin wtc = new WallsToConnectJoin();
                wtc.Wall0 = wall;
                wtc.Wall0EndType = endType;
                wtc.Wall1 = other;
                wtc.Wall1EndType = GetJoinedEnd(other, wall);
                wtc.connectionType = wtc.Wall1EndType == WallEndType.Midlle ? WallConnectionType.TType : WallConnectionType.EndToEnd;

                connections.Add(wtc);
            }

            return connections;
        }

        /// <summary>
        /// The end of the wall at which it is joined to the other wall; Midlle when the other wall joins
        /// its side.
        /// </summary>
        private static WallEndType GetJoinedEnd(Wall wall, Wall joinedWall)
        {
            LocationCurve lc = LocationUtils.GetLocationCurve(wall);

            foreach (WallEndType endType in new[] { WallEndType.Start, WallEndType.End })
            {
                foreach (Element element in lc.get_ElementsAtJoin((int)endType))
                {
                    if (element.Id == joinedWall.Id)
                    {
                        return endType;
                    }
                }
            }

            return WallEndType.Midlle;
        }
    }
}
