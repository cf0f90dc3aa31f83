using System.Collections.Generic;
using Autodesk.Revit.DB;
using GalleTor.ElementUtils;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// Places a family type on the points of a grid the way its family is hosted: on a level (unhosted), on the
    /// underside of a ceiling or the top of a floor or roof above or below the point, on a face, or on the host
    /// wall of a wall grid. Problems are reported through the two flags, reset by each placement.
    /// </summary>
    public static class SpecialGrid
    {
        public static bool NO_HOST_FOUND_FOR_FACE_BASED = false;
        public static bool CANT_FLIP_HOST_BASED_SYMBOL = false;

        public static List<InsertedElement> PlaceOnCoords(IElementInsertion insertManager, Document doc, XYZ[,] coords, FamilySymbol fs, SpatialElement spatialElement, Level level)
        {
            NO_HOST_FOUND_FOR_FACE_BASED = false;
            CANT_FLIP_HOST_BASED_SYMBOL = false;
            List<InsertedElement> insertedElements = new List<InsertedElement>();
            if (coords == null || fs == null)
            {
                return insertedElements;
            }
            if (!fs.IsActive)
            {
                fs.Activate();
            }
            Wall hostWall = insertManager.WallBased ? insertManager.Host as Wall : null;
            FamilyHostingBehavior hosting = HostUtils.GetFamilyHostingBehavior(fs);
            switch (hosting)
            {
                case FamilyHostingBehavior.None:
                    insertManager.AddNone(doc, coords, fs, ref insertedElements, level);
                    break;
                case FamilyHostingBehavior.Ceiling:
                    insertManager.AddFace(doc, coords, fs, ref insertedElements, true, level);
                    break;
                case FamilyHostingBehavior.Floor:
                case FamilyHostingBehavior.Roof:
                    insertManager.AddFace(doc, coords, fs, ref insertedElements, false, level);
                    break;
                case FamilyHostingBehavior.Wall:
                case FamilyHostingBehavior.Face:
                    if (hostWall != null)
                    {
                        XYZ mid = spatialElement != null && spatialElement.Location is LocationPoint ? ((LocationPoint)spatialElement.Location).Point : null;
                        for (int x = 0; x < coords.GetLength(0); x++)
                        {
                            for (int y = 0; y < coords.GetLength(1); y++)
                            {
                                if (coords[x, y] != null)
                                {
                                    insertManager.AddWallSingle(doc, fs, insertedElements, false, doc, coords[x, y], coords[x, y], x + 1, y + 1, hostWall, mid, level);
                                }
                            }
                        }
                    }
                    else if (hosting == FamilyHostingBehavior.Face)
                    {
                        insertManager.AddFace(doc, coords, fs, ref insertedElements, true, level);
                    }
                    break;
            }
            return insertedElements;
        }
    }
}
