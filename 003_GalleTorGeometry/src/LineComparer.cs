using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using GalleTor.Utilities;


namespace GalleTor.Geometry
{
    /// <summary>
    /// Comparer class for Line datatype
    /// https://stackoverflow.com/questions/3659060/c-sharp-iequalitycomparer-getting-it-right/3660455#3660455
    /// </summary>
    public class LineComparer : IEqualityComparer<Autodesk.Revit.DB.Line>
    {
        /// <summary>
        /// Equality is decided by LineUtils.AreLinesEqual, within a tolerance.
        /// </summary>
        public bool Equals(Autodesk.Revit.DB.Line x, Autodesk.Revit.DB.Line y) 
        {
            return LineUtils.AreLinesEqual(x, y);
        }

        public int GetHashCode(Autodesk.Revit.DB.Line obj)
        {
            // Lines equal within the tolerance can differ in their exact end points, so they all
            // share one hash and Equals decides.
            return 0;
        }
    }
}
