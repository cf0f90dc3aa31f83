// Stand-in for the Revit API (Autodesk.Revit.DB.GeometryObject): the common base of geometry objects.
namespace Autodesk.Revit.DB
{
    public abstract partial class GeometryObject
    {
    }
}
