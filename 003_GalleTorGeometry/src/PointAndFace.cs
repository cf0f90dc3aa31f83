using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
  /// <summary>
  /// A point where a line meets the plane of a face, with the face and that plane.
  /// </summary>
  public class PointAndFace
  {
    public Face Face;
    public XYZ Point;
    public XYZ Normal;
    public XYZ Origin;
    public Plane Plane;
  }
}
