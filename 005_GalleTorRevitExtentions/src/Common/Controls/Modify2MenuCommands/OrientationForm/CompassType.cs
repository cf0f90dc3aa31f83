/*
 * Choice between an eight-point compass (0) and a sixteen-point compass (1).
 */
namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm
{
    public enum CompassType
    {
        c8Point = 0,
        c16Point = 1
    }
}
