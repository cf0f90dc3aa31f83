/*
 * Load options for Modify2: Undefined, which is the default value 0, or Partial.
 */
namespace GalleTor.Revit.Extentions.Common.Enums
{
    public enum  Modify2LoadOptions
    {
        Undefined,
        Partial
    }
}
