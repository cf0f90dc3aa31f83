using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// Lays a grid of points over a room or space (a rectangle around its boundary, its X axis along the picked
    /// wall, at the fixture elevation above the space's level) or over the face of a wall towards the space (X
    /// along the wall from the chosen end, Y up). The points sit in the middle of equal cells no larger than the
    /// spacing, the first one rounded to the rounding step.
    /// </summary>
    public class VirtualGrid
    {
        private Document _doc;
        private SpatialElement _space;
        private Wall _host;
        private FamilySymbol _fs;
        private VirtualGridInfo _info;

        public WallEndType wallEnd = WallEndType.Start;
        public bool WallBased;
        public double Diffuser_Elevation;

        public VirtualGrid(Document doc, SpatialElement space, Wall host, FamilySymbol fs)
        {
            _doc = doc;
            _space = space;
            _host = host;
            _fs = fs;
        }

        private double LevelElevation
        {
            get
            {
                Level level = _space != null ? _space.GetLevel() : null;
                return level != null ? level.Elevation : 0;
            }
        }

        /// <summary>
        /// The rectangle around the space's boundary, X along the host wall (or the info's direction when there
        /// is no wall), at the info's elevation.
        /// </summary>
        public void CalculateBoundingRectangle(Document doc, VirtualGridInfo info)
        {
            if (_host != null)
            {
                Curve wallCurve = ((LocationCurve)_host.Location).Curve;
                info.Direction = wallCurve.GetEndPoint(1) - wallCurve.GetEndPoint(0);
            }
            XYZ dirX = info.Direction;
            XYZ dirY = XYZ.BasisZ.CrossProduct(dirX);
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (XYZ p in GetBoundaryPoints())
            {
                double x = p.DotProduct(dirX), y = p.DotProduct(dirY);
                minX = Math.Min(minX, x); maxX = Math.Max(maxX, x);
                minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
            }
            if (minX > maxX)
            {
                return;
            }
            XYZ corner = dirX * minX + dirY * minY;
            info.Origin = new XYZ(corner.X, corner.Y, LevelElevation + info.Diffuser_Elevation);
            info.Length_X = maxX - minX;
            info.Length_Y = maxY - minY;
        }

        /// <summary>
        /// The rectangle on the wall's face towards the space: from the chosen wall end along the wall, up from
        /// the info's elevation to the wall's top.
        /// </summary>
        public void CalculateBoundingRectangleWall(Document doc, VirtualGridInfo info)
        {
            if (_host == null)
            {
                return;
            }
            Curve wallCurve = ((LocationCurve)_host.Location).Curve;
            XYZ start = wallCurve.GetEndPoint(wallEnd == WallEndType.End ? 1 : 0);
            XYZ end = wallCurve.GetEndPoint(wallEnd == WallEndType.End ? 0 : 1);
            info.Direction = end - start;
            XYZ toSpace = GetVectorFromWallToSpatialElement();
            XYZ onFace = start + toSpace * (_host.Width / 2);
            double bottom = LevelElevation + info.Diffuser_Elevation;
            info.Origin = new XYZ(onFace.X, onFace.Y, bottom);
            info.Length_X = wallCurve.Length;
            Parameter height = _host.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM);
            info.Length_Y = Math.Max(0, (height != null ? height.AsDouble() : 0) - info.Diffuser_Elevation);
            info.WallEnd = wallEnd;
            if (_host.Document.IsLinked)
            {
                XYZ faceEnd = end + toSpace * (_host.Width / 2);
                ReferencePlane plane = ReferencePlaneUtilities.CreateReferencePlane(doc, new XYZ(onFace.X, onFace.Y, bottom), new XYZ(faceEnd.X, faceEnd.Y, bottom));
                if (plane != null)
                {
                    info.ReferencePlaneId = plane.Id.IntegerValue;
                }
            }
        }

        public void SetInfo(VirtualGridInfo info)
        {
            _info = info;
            WallBased = info.WallBased;
            wallEnd = info.WallEnd;
            Diffuser_Elevation = info.Diffuser_Elevation;
        }

        /// <summary>
        /// The fixture elevation above the space's level that puts a fixture at the given point.
        /// </summary>
        public void RecalculateDiffuserElevation(XYZ point)
        {
            if (point != null)
            {
                Diffuser_Elevation = point.Z - LevelElevation;
            }
        }

        /// <summary>
        /// The grid points, [x, y] from the origin corner; with onlyInSpace the points of a space grid that fall
        /// outside the room or space are left null.
        /// </summary>
        public XYZ[,] CalculateCoordinates(bool onlyInSpace)
        {
            VirtualGridInfo info = _info;
            XYZ dirX = info.Direction;
            XYZ dirY = WallBased ? XYZ.BasisZ : XYZ.BasisZ.CrossProduct(dirX);
            double[] xs = Positions(info.Length_X, info.Distance_X, info.MaximumCountX, info);
            double[] ys = Positions(info.Length_Y, info.Distance_Y, info.MaximumCountY, info);
            XYZ[,] coords = new XYZ[xs.Length, ys.Length];
            double levelElevation = LevelElevation;
            for (int x = 0; x < xs.Length; x++)
            {
                for (int y = 0; y < ys.Length; y++)
                {
                    XYZ p = info.Origin + dirX * xs[x] + dirY * ys[y];
                    if (onlyInSpace && !WallBased && _space != null && !IsInSpace(new XYZ(p.X, p.Y, levelElevation + 0.1)))
                    {
                        continue;
                    }
                    coords[x, y] = p;
                }
            }
            return coords;
        }

        private static double[] Positions(double length, double spacing, int maximumCount, VirtualGridInfo info)
        {
            double usable = length - 2 * info.Min_Distance_From_Wall;
            if (usable <= 0 || spacing <= 0)
            {
                return new double[0];
            }
            int count = Math.Max(1, (int)Math.Ceiling(usable / spacing - 1e-9));
            if (maximumCount > 0)
            {
                count = Math.Min(count, maximumCount);
            }
            double cell = usable / count;
            double first = info.Min_Distance_From_Wall + cell / 2;
            if (info.Distances_Round_To > 0)
            {
                first = Math.Round(first / info.Distances_Round_To) * info.Distances_Round_To;
            }
            double[] result = new double[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = first + i * cell;
            }
            return result;
        }

        private bool IsInSpace(XYZ p)
        {
            if (_space is Space)
            {
                return ((Space)_space).IsPointInSpace(p);
            }
            if (_space is Room)
            {
                return ((Room)_space).IsPointInRoom(p);
            }
            return true;
        }

        /// <summary>
        /// The horizontal unit vector across the host wall, pointing to the space's side.
        /// </summary>
        public XYZ GetVectorFromWallToSpatialElement()
        {
            if (_host == null || _space == null)
            {
                return null;
            }
            Curve wallCurve = ((LocationCurve)_host.Location).Curve;
            XYZ a = wallCurve.GetEndPoint(0);
            XYZ along = (wallCurve.GetEndPoint(1) - a).Normalize();
            XYZ across = XYZ.BasisZ.CrossProduct(along);
            XYZ spacePoint = GetSpacePoint();
            return (spacePoint - a).DotProduct(across) >= 0 ? across : across.Negate();
        }

        private XYZ GetSpacePoint()
        {
            LocationPoint lp = _space.Location as LocationPoint;
            if (lp != null)
            {
                return lp.Point;
            }
            List<XYZ> points = GetBoundaryPoints();
            XYZ sum = XYZ.Zero;
            foreach (XYZ p in points)
            {
                sum += p;
            }
            return points.Count > 0 ? sum / points.Count : XYZ.Zero;
        }

        private List<XYZ> GetBoundaryPoints()
        {
            List<XYZ> points = new List<XYZ>();
            IList<IList<BoundarySegment>> loops = _space.GetBoundarySegments(new SpatialElementBoundaryOptions());
            if (loops != null)
            {
                foreach (IList<BoundarySegment> loop in loops)
                {
                    foreach (BoundarySegment segment in loop)
                    {
                        points.AddRange(segment.GetCurve().Tessellate());
                    }
                }
            }
            return points;
        }
    }
}
