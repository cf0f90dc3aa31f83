using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Assemble.GalleTor.DebugUtilities;
using Assemble.GalleTor.Utilities;
using Autodesk.Revit.DB.Architecture;


namespace GalleTor.Geometry
{
    /// <summary>
    /// Comparer class for Line datatype
    /// https://stackoverflow.com/questions/3659060/c-sharp-iequalitycomparer-getting-it-right/3660455#3660455
    /// </summary>
    public class LineComparer : IEqualityComparer<Autodesk.Revit.DB.Line>
    {
        /// <summary>
        /// Equality is decided by LineUtils.AreLinesEqual, while the hash comes from end point
        /// strings, so lines that compare equal must also produce matching end point text for set
        /// lookups to find them.
        /// </summary>
        public bool Equals(Autodesk.Revit.DB.Line x, Autodesk.Revit.DB.Line y) 
        {
            return LineUtils.AreLinesEqual(x, y);
        }

        public int GetHashCode(Autodesk.Revit.DB.Line obj)
        {
            try
            {
                return ( CurveUtils.GetEndPoint(obj, (int)PointToUse.P0).ToString()
                        + CurveUtils.GetEndPoint(obj, (int)PointToUse.P1).ToString()).GetHashCode();
            }
            catch
            {

            }
            // If reading the end points throws, the object's own hash is used instead.
            return obj.GetHashCode();

        }
    }
}
