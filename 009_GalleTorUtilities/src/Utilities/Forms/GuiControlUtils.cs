using System.Linq;
using System.Windows.Forms;

namespace GalleTor.Utilities
{
    public static partial class GuiControlUtils
    {
        /// <summary>The control of this name among the control's children at any depth; null when none is.</summary>
        public static Control GetControlByName(this Control control, string name)
        {
            return control.Controls.Find(name, true).FirstOrDefault();
        }

        /// <summary>The index of the first separator among the items; -1 when there is none.</summary>
        public static int GetFirstMenuSeparatorIndex(ToolStripItemCollection items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is ToolStripSeparator)
                    return i;
            }
            return -1;
        }

        public static void UnhideSeparators(ToolStripItemCollection items)
        {
            foreach (ToolStripSeparator separator in items.OfType<ToolStripSeparator>())
                separator.Available = true;
        }

        /// <summary>
        /// Hides the separators that separate nothing among the items shown: those before the first item,
        /// after the last one, and the second of two in a row.
        /// </summary>
        public static void ClearOutMenuStripFromRedundantToolStripSeparators(ToolStripItemCollection items)
        {
            ToolStripItem previous = null;
            foreach (ToolStripItem item in items)
            {
                if (!item.Available)
                    continue;
                if (item is ToolStripSeparator && (previous == null || previous is ToolStripSeparator))
                    item.Available = false;
                else
                    previous = item;
            }
            if (previous is ToolStripSeparator)
                previous.Available = false;
        }
    }
}
