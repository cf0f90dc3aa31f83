using System.Collections.Generic;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.ElementsFilter
{
    public static class TreeNodeExtensions
    {
        /// <summary>True when a child node has this name (its key).</summary>
        public static bool ContainsChild(this TreeNode node, string name) => node.Nodes.ContainsKey(name);

        /// <summary>The child nodes with this name.</summary>
        public static IEnumerable<TreeNode> GetChildren(this TreeNode node, string name) => node.Nodes.Find(name, false);
    }
}
