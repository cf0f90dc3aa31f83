/*
 * Symbol classes for grid sorting, in order: Undefined, Numeric, Lower and Upper.
 */
namespace GalleTor.Revit.Extentions.Common.Controls.SortGrids
{
    public enum SymbolType
    {
        Undefined,
        Numeric,
        Lower,
        Upper
    }
}
