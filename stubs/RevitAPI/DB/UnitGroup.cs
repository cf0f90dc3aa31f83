// Stand-in for the Revit API (UnitGroup, Revit 2017-2020): the disciplines that Revit's parameter dialogs sort
// parameter types into.
namespace Autodesk.Revit.DB
{
    public enum UnitGroup { Common = 0, Structural = 1, HVAC = 2, Electrical = 3, Piping = 4, Energy = 5 }
}
