/*
 * Stores the Sort & Mark dialog's bounds in an XML file through ApplicationData and restores them
 * when the dialog opens again. SaveFormData writes Left, Top, Width and Height into a
 * FormSettingsData dictionary, and LoadFormData reads the same four keys back. Both swallow every
 * exception, so a missing or unreadable file leaves the form at its default place.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.FormSettings
{
    /// <summary>
    /// Keeps where the Sort &amp; Mark dialog was and how big, in the user's settings folder.
    /// </summary>
    public static class FormSettingsManagerSortMarkBID
    {
        private const string FileName = "FormSortMarkBID.xml";

        /// <summary>
        /// Puts the form where it was last closed, if that is still on a screen.
        /// </summary>
        public static void LoadFormData(Form form)
        {
            try
            {
                FormSettingsData data = ApplicationData.DeserializeXml(typeof(FormSettingsData), FileName) as FormSettingsData;
                if (data == null)
                    return;

                // The casts need the values to come back as boxed ints; any other type throws, the
                // exception is swallowed, and the form keeps its default position.
                Rectangle bounds = new Rectangle((int)data.Settings["Left"], (int)data.Settings["Top"], (int)data.Settings["Width"], (int)data.Settings["Height"]);
                // Bounds that touch no screen's working area are ignored, for example ones saved
                // on a screen no longer attached, so the dialog never opens out of sight.
                if (!Screen.AllScreens.Any(x => x.WorkingArea.IntersectsWith(bounds)))
                    return;

                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }
            catch
            {
            }
        }

        public static void SaveFormData(Form form)
        {
            try
            {
                // A maximized or minimized form saves its restore bounds, so the next opening gets
                // the normal-sized window.
                Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
                FormSettingsData data = new FormSettingsData();
                data.Settings["Left"] = bounds.Left;
                data.Settings["Top"] = bounds.Top;
                data.Settings["Width"] = bounds.Width;
                data.Settings["Height"] = bounds.Height;
                ApplicationData.SerializeXml(data, FileName);
            }
            catch
            {
            }
        }
    }

    [Serializable]
    public class FormSettingsData : ISettingsProvider
    {
        public SerializableDictionary<String, Object> Settings { get; set; } = new SerializableDictionary<String, Object>();
    }
}
