/*
 * Declares a placer of family instances on grid coordinates. Its settable temporary floor, vector
 * to space, wall-based flag and host accompany three placing calls: on a face, hostless on a
 * level, or a single wall-hosted instance.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// Places family instances on grid points, hosted or on a level.
    /// </summary>
    public interface IElementInsertion
    {
        Floor TmpFloor { get; set; }
        XYZ VectorToSpace { get; set; }
        bool WallBased { get; set; }
        Element Host { get; set; }

        /// <summary>
        /// The list is passed by ref here and in AddNone, but by value in AddWallSingle.
        /// </summary>
        void AddFace(Document doc, XYZ[,] coords, FamilySymbol fs, ref List<InsertedElement> insertedElements, bool ceilingBottomFace, Level l = null);
        void AddNone(Document doc, XYZ[,] coords, FamilySymbol fs, ref List<InsertedElement> insertedElements, Level l);
        void AddWallSingle(Document doc, FamilySymbol fs, List<InsertedElement> insertedElements, bool ceilingBottomFace, Document document, XYZ p, XYZ p1, int x, int y, Wall hostWall, XYZ spatialElementMidPoint, Level l = null, Outline outLine = null);
    }
}
