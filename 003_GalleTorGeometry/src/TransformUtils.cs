using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
    public class TransformUtils
    {
        public static Line GetLineTransformed(Transform transform, Line line)
        {
            return line.CreateTransformed(transform) as Line;
        }
    }
}
