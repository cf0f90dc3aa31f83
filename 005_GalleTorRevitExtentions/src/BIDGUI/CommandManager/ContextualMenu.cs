/*
 * Declares a class with only an empty parameterless constructor.
 */
namespace GalleTor.Revit.Extentions.BIDGUI.CommandManager
{
    public class ContextualMenu
    {
        public ContextualMenu()
        {

        }
    }
}
