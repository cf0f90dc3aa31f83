/*
 * Display settings for a tree view node; the text color defaults to black.
 */
using System.Drawing;

namespace GalleTor.Revit.Extentions.CutOpening
{
    public class TreeViewNodeStyle
    {
        public string ImageKey;
        public bool Bold;
        public Color TextColor = Color.Black;
    }
}
