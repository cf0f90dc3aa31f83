using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.RoomData.HellperClasses
{
    /// <summary>
    /// The walls around rooms: a row per boundary segment of a room or space, with the element the segment runs
    /// along, its length, the height of the wall surface and its area less the doors and windows in it.
    /// </summary>
    public static class RoomWalls
    {
        private const string TableName = "RoomCurves";

        /// <summary>
        /// Fills the table "RoomCurves" of roomData (made anew) for the rooms and spaces whose ids are in the "Id"
        /// column of elementIds, which then keeps only those ids. The height of a wall surface is the room's
        /// height, the lesser of the room's and the wall's (LessWall) or the height to the lowest ceiling over the
        /// room (CeilingHeight). With onlyWalls segments along no wall are left out; with subtractOpenings the
        /// doors and windows of the segment's wall that stand on the segment are taken off its area. False when
        /// no room has a boundary.
        /// </summary>
        public static bool GetRoomsWalls(UIApplication uiApp, ref DataSet roomData, ref DataTable elementIds, WallCalculationMetod calculationMethod,
            bool onlyWalls, bool showProgress, SpatialElementBoundaryOptions boundaryOptions, bool subtractOpenings)
        {
            Document document = uiApp.ActiveUIDocument.Document;
            if (roomData.Tables.Contains(TableName))
            {
                roomData.Tables.Remove(TableName);
            }
            DataTable table = roomData.Tables.Add(TableName);
            table.Columns.Add("RoomId", typeof(int));
            table.Columns.Add("Room", typeof(string));
            table.Columns.Add("WallId", typeof(int));
            table.Columns.Add("Wall", typeof(string));
            table.Columns.Add("Curve", typeof(Curve));
            table.Columns.Add("Length", typeof(double));
            table.Columns.Add("Height", typeof(double));
            table.Columns.Add("GrossArea", typeof(double));
            table.Columns.Add("OpeningsArea", typeof(double));
            table.Columns.Add("NetArea", typeof(double));

            List<SpatialElement> rooms = elementIds.Rows.Cast<DataRow>()
                .Select(row => document.GetElement(new ElementId(Convert.ToInt32(row[GlobalConstantsBid.ColumnName_Id]))) as SpatialElement)
                .Where(room => room != null).ToList();
            if (showProgress)
            {
                ProgressUtilities.ShowProgressWithInit(Ac.Mui.Localization.GetString("globalCaptionProceedingData"), rooms.Count, true);
            }
            try
            {
                foreach (SpatialElement room in rooms)
                {
                    AddRoomRows(document, room, table, calculationMethod, onlyWalls, boundaryOptions ?? new SpatialElementBoundaryOptions(), subtractOpenings);
                    if (showProgress)
                    {
                        ProgressUtilities.IncrementProgressCounter();
                    }
                }
            }
            finally
            {
                if (showProgress)
                {
                    ProgressUtilities.Hide(true);
                }
            }

            DataTable roomIds = elementIds.Clone();
            foreach (SpatialElement room in rooms)
            {
                roomIds.Rows.Add(room.Id.IntegerValue);
            }
            elementIds = roomIds;
            return table.Rows.Count > 0;
        }

        private static void AddRoomRows(Document document, SpatialElement room, DataTable table, WallCalculationMetod calculationMethod,
            bool onlyWalls, SpatialElementBoundaryOptions boundaryOptions, bool subtractOpenings)
        {
            string roomName = ((room.get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString() ?? "") + " " + (room.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() ?? room.Name)).Trim();
            double ceilingHeight = calculationMethod == WallCalculationMetod.CeilingHeight ? GetCeilingHeight(document, room) : 0;
            foreach (IList<BoundarySegment> loop in room.GetBoundarySegments(boundaryOptions))
            {
                foreach (BoundarySegment segment in loop)
                {
                    Wall wall = document.GetElement(segment.ElementId) as Wall;
                    if (wall == null && onlyWalls)
                    {
                        continue;
                    }
                    Curve curve = segment.GetCurve();
                    double height = room.UnboundedHeight;
                    if (calculationMethod == WallCalculationMetod.LessWall && wall != null)
                    {
                        height = Math.Min(height, wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM)?.AsDouble() ?? height);
                    }
                    else if (calculationMethod == WallCalculationMetod.CeilingHeight && ceilingHeight > 0)
                    {
                        height = ceilingHeight;
                    }
                    double gross = curve.Length * height;
                    double openings = subtractOpenings && wall != null ? GetOpeningsArea(document, wall, curve) : 0;
                    table.Rows.Add(room.Id.IntegerValue, roomName, wall?.Id.IntegerValue ?? -1, wall?.Name ?? "", curve,
                        curve.Length, height, gross, openings, gross - openings);
                }
            }
        }

        // From the room's base to the underside of the lowest ceiling above it over the room's plan; 0 without one.
        private static double GetCeilingHeight(Document document, SpatialElement room)
        {
            List<XYZ> points = room.GetBoundarySegments(new SpatialElementBoundaryOptions()).SelectMany(loop => loop)
                .SelectMany(segment => segment.GetCurve().Tessellate()).ToList();
            if (points.Count == 0)
            {
                return 0;
            }
            double baseZ = room.Level?.Elevation ?? points[0].Z;
            double lowest = double.MaxValue;
            foreach (Ceiling ceiling in new FilteredElementCollector(document).OfClass(typeof(Ceiling)))
            {
                BoundingBoxXYZ box = ceiling.get_BoundingBox(null);
                if (box != null && box.Min.Z > baseZ && box.Min.X < points.Max(p => p.X) && box.Max.X > points.Min(p => p.X)
                    && box.Min.Y < points.Max(p => p.Y) && box.Max.Y > points.Min(p => p.Y))
                {
                    lowest = Math.Min(lowest, box.Min.Z);
                }
            }
            return lowest == double.MaxValue ? 0 : lowest - baseZ;
        }

        // The doors and windows hosted by the wall whose points lie on the segment, within the wall's thickness.
        private static double GetOpeningsArea(Document document, Wall wall, Curve segment)
        {
            double area = 0;
            double z = segment.GetEndPoint(0).Z;
            foreach (FamilyInstance instance in new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>())
            {
                LocationPoint location = instance.Location as LocationPoint;
                if (location == null || instance.Host == null || instance.Host.Id != wall.Id || instance.Category == null
                    || (instance.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Doors && instance.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Windows))
                {
                    continue;
                }
                IntersectionResult at = segment.Project(new XYZ(location.Point.X, location.Point.Y, z));
                if (at != null && at.Distance <= wall.Width / 2 + 1e-6)
                {
                    double w = 0;
                    double h = 0;
                    GetWidthAndHeight(instance, ref w, ref h);
                    area += w * h;
                }
            }
            return area;
        }

        /// <summary>The Width and Height of the instance, else of its type, in internal units; 0 where missing.</summary>
        public static void GetWidthAndHeight(FamilyInstance fi, ref double w, ref double h)
        {
            bool instance = false;
            w = ParameterUtils.GetParameterValueAsDoubleNotNullable(fi.GetParameter_InstanceOrType("Width", ref instance));
            h = ParameterUtils.GetParameterValueAsDoubleNotNullable(fi.GetParameter_InstanceOrType("Height", ref instance));
        }
    }
}
