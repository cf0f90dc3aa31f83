// Stand-in for the Revit API (Autodesk.Revit.DB.Structure.Truss): a truss as a plain element; its members are
// family instances of their own with location curves.
namespace Autodesk.Revit.DB.Structure
{
    public partial class Truss : Element { }
}
