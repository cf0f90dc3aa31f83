namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The tag of a tree node that stands for a command instead of a group of rows: selecting it hands the node
    /// to the form (ITreeViewNodeCommandsProceeder) and leaves the grid as it is.
    /// </summary>
    public class TreeViewNodeCommands
    {
        public TreeViewNodeCommandType CommandType;

        public TreeViewNodeCommands(TreeViewNodeCommandType commandType)
        {
            CommandType = commandType;
        }
    }
}
