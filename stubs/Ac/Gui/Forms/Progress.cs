// Stand-in for the maker's Ac.Gui.Forms.Progress: a small WinForms progress window with a title, a
// status line and a cancel button.
using System.Windows.Forms;

namespace Ac.Gui.Forms
{
    public static class Progress
    {
        static Form window;
        static Label status;
        static Button cancel;

        public static bool IsShown => window != null && window.Visible;
        public static bool WasTerminatedByUser { get; set; }

        public static void Show(string title, bool topMost)
        {
            Show(topMost);
            SetTitle(title);
        }

        public static void Show(bool topMost)
        {
            if (window == null)
            {
                window = new Form { Width = 360, Height = 130, FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false };
                status = new Label { Left = 12, Top = 12, Width = 320, Height = 40 };
                cancel = new Button { Text = "Cancel", Left = 250, Top = 60, Width = 80 };
                cancel.Click += (s, e) => WasTerminatedByUser = true;
                window.Controls.Add(status);
                window.Controls.Add(cancel);
            }
            WasTerminatedByUser = false;
            window.TopMost = topMost;
            window.Show();
            Application.DoEvents();
        }

        public static void SetTitle(string title) { if (window != null) window.Text = title; Application.DoEvents(); }
        public static void SetStatus(string text) { if (status != null) status.Text = text; Application.DoEvents(); }
        public static void HideCancelButton() { if (cancel != null) cancel.Visible = false; }
        public static void ShowCancelButton() { if (cancel != null) cancel.Visible = true; }
        public static void BringToFront() { window?.BringToFront(); }

        public static void Hide() => Hide(true);

        /// <summary>Closes the window; the next Show opens a new one.</summary>
        public static void Hide(bool dispose)
        {
            if (window == null) return;
            window.Close();
            window.Dispose();
            window = null;
            status = null;
            cancel = null;
        }
    }
}
