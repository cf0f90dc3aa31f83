/*
 * Contract for applying a row filter chosen from a tree node.
 */
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common.Interfaces
{
    public interface IBidBrowserForm
    {
        void SetRowFilter(TreeNode node);
    }
}
