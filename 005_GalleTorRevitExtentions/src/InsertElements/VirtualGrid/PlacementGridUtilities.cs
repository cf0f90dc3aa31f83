using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    public static class PlacementGridUtilities
    {
        /// <summary>
        /// Moves each element horizontally onto the grid point of its indices, keeping its height; with moveZ
        /// (a wall grid, whose second axis is vertical) onto the point itself.
        /// </summary>
        public static void MoveXYElementsToPoints(List<InsertedElement> insertedElements, XYZ[,] coords, bool moveZ = false)
        {
            foreach (InsertedElement ie in insertedElements)
            {
                if (ie.Fi == null || !ie.Fi.IsValidObject || ie.X < 1 || ie.Y < 1 || ie.X > coords.GetLength(0) || ie.Y > coords.GetLength(1))
                {
                    continue;
                }
                XYZ target = coords[ie.X - 1, ie.Y - 1];
                LocationPoint lp = ie.Fi.Location as LocationPoint;
                if (target == null || lp == null)
                {
                    continue;
                }
                XYZ move = new XYZ(target.X - lp.Point.X, target.Y - lp.Point.Y, moveZ ? target.Z - lp.Point.Z : 0);
                if (!move.IsZeroLength())
                {
                    ElementTransformUtils.MoveElement(ie.Fi.Document, ie.Fi.Id, move);
                }
                ie.Point = ((LocationPoint)ie.Fi.Location).Point;
            }
        }
    }
}
