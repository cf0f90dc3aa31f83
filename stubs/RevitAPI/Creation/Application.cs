// Stand-in for the Revit API (Autodesk.Revit.Creation.Application): the factory of plain geometry objects.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Creation
{
    public partial class Application
    {
        internal Application() { }
        public CurveArray NewCurveArray() => new CurveArray();
        public Plane NewPlane(XYZ normal, XYZ origin) => Plane.CreateByNormalAndOrigin(normal, origin);
        public Options NewGeometryOptions() => new Options();
    }
}
