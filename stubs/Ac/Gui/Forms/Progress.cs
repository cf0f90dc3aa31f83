// Stand-in for the maker's Ac.Gui.Forms.Progress: a small WinForms progress window with a title, a
// status line, a comment line, a progress bar (counted or marquee) and a cancel button.
using System.Windows.Forms;

namespace Ac.Gui.Forms
{
    public static class Progress
    {
        static Form window;
        static Label status, comment;
        static ProgressBar bar;
        static Button cancel;

        public static bool IsShown => window != null && window.Visible;
        public static bool IsVisible => IsShown;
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
                window = new Form { Width = 360, Height = 170, FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false };
                status = new Label { Left = 12, Top = 12, Width = 320, Height = 20 };
                comment = new Label { Left = 12, Top = 34, Width = 320, Height = 20 };
                bar = new ProgressBar { Left = 12, Top = 58, Width = 320, Height = 18 };
                cancel = new Button { Text = "Cancel", Left = 250, Top = 90, Width = 80 };
                cancel.Click += (s, e) => WasTerminatedByUser = true;
                window.Controls.AddRange(new Control[] { status, comment, bar, cancel });
            }
            WasTerminatedByUser = false;
            window.TopMost = topMost;
            window.Show();
            Application.DoEvents();
        }

        public static void SetTitle(string title) { if (window != null) window.Text = title; Application.DoEvents(); }
        public static void SetStatus(string text) { if (status != null) status.Text = text; Application.DoEvents(); }
        public static void SetComment(string text) { if (comment != null) comment.Text = text; Application.DoEvents(); }

        /// <summary>A counted bar from 0 to maximum; ProgressNext moves it one step.</summary>
        public static void ProgressInit(int maximum)
        {
            if (bar == null) return;
            bar.Style = ProgressBarStyle.Continuous;
            bar.Maximum = System.Math.Max(maximum, 0);
            bar.Value = 0;
        }

        public static void ProgressNext() { if (bar != null && bar.Value < bar.Maximum) bar.Value++; Application.DoEvents(); }

        /// <summary>A bar that runs without a count.</summary>
        public static void ProgressMargue() { if (bar != null) bar.Style = ProgressBarStyle.Marquee; Application.DoEvents(); }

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
            status = comment = null;
            bar = null;
            cancel = null;
        }
    }
}
