/*
 * Contract for reacting to a tree node selection, with a DataGridView passed by reference.
 */
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common.Interfaces
{
    public interface ITreeViewNodeCommandsProceeder
    {
        void AfterSelect(ref DataGridView dataGridView, TreeNode node);
    }
}
