using System.Globalization;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace GalleTor.Revit.Extentions.Utilities
{
    public static class MyGUI
    {
        /// <summary>
        /// Checks that the box holds a number from min to max; a valid number is rewritten with the given
        /// decimals. An invalid one is marked and, unless showMessage is False, reported in a message box.
        /// </summary>
        public static bool CheckNumber(ref TextBox control, double min, double max, TriState showMessage, int decimals)
        {
            string text = control.Text.Trim().Replace(',', '.');
            bool ok = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) && value >= min && value <= max;
            if (ok)
            {
                control.Text = System.Math.Round(value, decimals).ToString("F" + decimals, CultureInfo.InvariantCulture);
                control.BackColor = System.Drawing.SystemColors.Window;
                return true;
            }
            control.BackColor = System.Drawing.Color.MistyRose;
            if (showMessage == TriState.True)
                MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageValueOutOfRange", "Enter a number from {0} to {1}."), min, max),
                    control.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }

        /// <summary>Places the form with its top middle at the mouse, kept on the screen the mouse is on.</summary>
        public static void SetFormLocationByMouse(Form form)
        {
            System.Drawing.Point mouse = Cursor.Position;
            System.Drawing.Rectangle screen = Screen.FromPoint(mouse).WorkingArea;
            int x = System.Math.Max(screen.Left, System.Math.Min(mouse.X - form.Width / 2, screen.Right - form.Width));
            int y = System.Math.Max(screen.Top, System.Math.Min(mouse.Y - 10, screen.Bottom - form.Height));
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new System.Drawing.Point(x, y);
        }

        /// <summary>Makes the box read-only (greyed) or editable.</summary>
        public static void ReadOnlyField(ref TextBox control, bool readOnly)
        {
            control.ReadOnly = readOnly;
            control.TabStop = !readOnly;
        }
    }
}
