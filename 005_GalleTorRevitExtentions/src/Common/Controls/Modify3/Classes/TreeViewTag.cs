using System.Drawing;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.CutOpening;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes
{
    /// <summary>
    /// The tag of a node of the openings' and interference trees: the field and value it groups by, with the
    /// node's name, the opening it stands for and its display style; the caption is the node's tooltip.
    /// </summary>
    public class TreeViewTag : BidBrowserTreeViewTag
    {
        public string NodeName;
        public OpeningInfo OpeningInf;
        public TreeViewNodeStyle Style;

        public TreeViewTag(string fieldName, object fieldValue, string caption) : base(fieldName, fieldValue, caption)
        {
        }

        public TreeViewTag(string fieldName, object fieldValue, string caption, Color textColor)
            : this(fieldName, fieldValue, caption, new TreeViewNodeStyle { TextColor = textColor })
        {
        }

        public TreeViewTag(string fieldName, object fieldValue, string caption, TreeViewNodeStyle style) : base(fieldName, fieldValue, caption)
        {
            Style = style;
        }

        /// <summary>Gives the node the style's colour, bold font and image, and the caption as its tooltip.</summary>
        public void ApplyStyleToNode(TreeNode node)
        {
            if (node == null)
                return;
            if (Style != null)
            {
                node.ForeColor = Style.TextColor;
                if (Style.Bold)
                    node.NodeFont = new Font(node.TreeView != null ? node.TreeView.Font : Control.DefaultFont, FontStyle.Bold);
                if (!string.IsNullOrEmpty(Style.ImageKey))
                    node.ImageKey = node.SelectedImageKey = Style.ImageKey;
            }
            if (!string.IsNullOrEmpty(Caption))
                node.ToolTipText = Caption;
        }
    }
}
