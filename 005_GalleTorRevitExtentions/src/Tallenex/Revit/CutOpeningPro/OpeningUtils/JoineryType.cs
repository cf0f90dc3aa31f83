/*
 * Joinery modes: None as 0 and Auto as 1.
 */
namespace Tallenex.Revit.CutOpeningPro.OpeningUtils
{
    public enum JoineryType
    {
        None = 0,
        Auto = 1
    };
}
