// Stand-in for the Revit API: Revit's fixed geometry tolerances (Application.VertexTolerance, ShortCurveTolerance, AngleTolerance).
namespace Autodesk.Revit.DB
{
    // Feet and radians.
    internal static class GeometryTolerance
    {
        internal const double Vertex = 0.0005233832795;
        internal const double ShortCurve = 0.00256026455729167;
        internal const double Angle = 0.00174532925199433;
        internal const double Default = 1.0e-9;
    }
}
