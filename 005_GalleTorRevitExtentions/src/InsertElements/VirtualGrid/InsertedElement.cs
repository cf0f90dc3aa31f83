/*
 * Holds one grid-placed instance with its point and indices, and turns such lists into integer
 * element ids.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// An instance placed on a virtual grid, with the point it was placed at and its grid indices (1-based).
    /// </summary>
    public class InsertedElement
    {
        public FamilyInstance Fi { get; set; }
        /// <summary>
        /// Null for a read-back instance without a location point; MoveXYElementsToPoints refreshes
        /// it after moving.
        /// </summary>
        public XYZ Point { get; set; }
        public int X { get; set; }
        public int Y { get; set; }

        public InsertedElement(FamilyInstance fi, XYZ point, int x, int y)
        {
            Fi = fi;
            Point = point;
            X = x;
            Y = y;
        }

        public static List<int> ToElementIds(List<InsertedElement> insertedElements)
        {
            List<int> ids = new List<int>();
            if (insertedElements != null)
            {
                foreach (InsertedElement ie in insertedElements)
                {
                    // Skips null entries and deleted instances, so the result can be shorter than
                    // the input; a null list gives an empty one.
                    if (ie != null && ie.Fi != null && ie.Fi.IsValidObject)
                    {
                        ids.Add(ie.Fi.Id.IntegerValue);
                    }
                }
            }
            return ids;
        }
    }
}
