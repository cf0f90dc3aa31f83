// Stand-in for the Revit API (Mechanical.Space.DesignHeatingLoad): the space's design heating load, in internal
// units, is its "Design Heating Load" parameter (0 without one).
namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space
    {
        public double DesignHeatingLoad => LookupParameter("Design Heating Load")?.AsDouble() ?? 0;
    }
}
