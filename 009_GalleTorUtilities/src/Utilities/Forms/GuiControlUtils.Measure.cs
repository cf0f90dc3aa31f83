using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GalleTor.Utilities
{
    public static partial class GuiControlUtils
    {
        /// <summary>The width in pixels that shows the longest of the texts in the font, with room for a scroll bar.</summary>
        public static int GetBiggestWidthFromList(List<string> texts, Graphics graphics, Font font)
        {
            float biggest = 0;
            foreach (string text in texts)
                biggest = Math.Max(biggest, graphics.MeasureString(text ?? "", font).Width);
            return (int)Math.Ceiling(biggest) + SystemInformation.VerticalScrollBarWidth;
        }
    }
}
