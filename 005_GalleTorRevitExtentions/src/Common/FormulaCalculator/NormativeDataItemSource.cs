/*
 * Origins of a normative data item, numbered 1 to 5, with Undefined as 0.
 */
namespace GalleTor.Revit.Extentions.Common.FormulaCalculator
{
    public enum NormativeDataItemSource
    {
        Project = 1,
        Element = 2,
        Calculated = 3,
        Normative = 4,
        Constant = 5,
        Undefined = 0
    }
}
