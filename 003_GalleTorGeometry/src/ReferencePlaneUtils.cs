/*
 * Creates a reference plane from two points and a cut vector in a view and names it. If creation
 * or naming throws, it returns null.
 */
namespace GalleTor.Geometry
{
    public class ReferencePlaneUtils
    {
        public static Autodesk.Revit.DB.ReferencePlane CreateReferencePlane(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.View view, Autodesk.Revit.DB.XYZ bubbleEnd, Autodesk.Revit.DB.XYZ freeEnd, Autodesk.Revit.DB.XYZ cutVec, string name)
        {
            try
            {
                Autodesk.Revit.DB.ReferencePlane plane = doc.Create.NewReferencePlane(bubbleEnd, freeEnd, cutVec, view);
                plane.Name = name;
                return plane;
            }
            catch { }
            return null;
        }

    }
}
