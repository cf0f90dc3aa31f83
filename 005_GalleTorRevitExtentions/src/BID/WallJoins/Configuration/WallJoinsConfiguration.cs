/*
 * Stores two wall-join settings, a shortening type and a gap distance kept in feet, as XML through
 * ApplicationData under one fixed name. GetConfiguration reads them back and falls back to the
 * defaults when nothing usable is read. ShowConfigurationForm shows the stored gap in the
 * document's length display units, rounded to three decimals, next to a combo of shortening types.
 * On OK it converts the entry back to feet and writes a new settings object over the old one.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Data;

using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;

namespace GalleTor.Revit.Extentions.BID.WallJoins.Configuration
{
    /// <summary>
    /// Common settings working with xml
    /// </summary>
    public class WallJoinsConfiguration
    {
        /// <summary>
        /// Both static methods read this name and the dialog also writes it, so a value saved in
        /// the dialog is what GetConfiguration returns next.
        /// </summary>
        private const string XmlFileName = "WallJoinsConfiguration.xml";

        public WallShorteningType ShorteringType
        {
            get;
            set;
        }

        /// <summary>
        /// Held in feet; the conversion to and from the user's units happens only in
        /// ShowConfigurationForm.
        /// </summary>
        public double GapDistanceInFeet
        {
            get;
            set;
        }

        /// <summary>
        /// These defaults are what GetConfiguration returns when nothing is stored.
        /// </summary>
        public WallJoinsConfiguration()
        {
            this.ShorteringType = WallShorteningType.AtBothEnds;
            this.GapDistanceInFeet = 0;
        }

        public static WallJoinsConfiguration GetConfiguration()
        {
            WallJoinsConfiguration settings 
                = ApplicationData.DeserializeXml(typeof(WallJoinsConfiguration), XmlFileName) as WallJoinsConfiguration;
            // The "as" cast gives null both when nothing is read and when the result is some other
            // type, and both cases get the defaults.
            if (settings == null)
            {
                settings = new WallJoinsConfiguration();
            }
            return settings;
        }

        public static void ShowConfigurationForm(UIApplication uiApp, string formCaption = "")
        {
            if (string.IsNullOrWhiteSpace(formCaption))
            {
                formCaption = Localization.GetString("menuItemWallJoinsConfiguration");
            }

            FormGetValueComboBoxEPP f = new FormGetValueComboBoxEPP(formCaption, typeof(double));

            // The DataTable's rows give the combo's items, in the order they are added in
            // GetShorteningTypesDt.
            f.comboBoxValues.DataSource = GetShorteningTypesDt().DefaultView;

            f.comboBoxValues.DisplayMember = "Name";

            f.comboBoxValues.ValueMember = "ShorteningType";

            f.Width = 300;
            f.FormBorderStyle = FormBorderStyle.FixedSingle;

            f.labelValue.Text = Localization.GetString("globalCaptionGapDistance") + ":";

            f.labelValueSelectComboBox.Text = "";

            WallJoinsConfiguration settings = ApplicationData.DeserializeXml(typeof(WallJoinsConfiguration), XmlFileName) as WallJoinsConfiguration;

            // The document's length format options give the units the user works in, and the gap
            // is converted into them for display and back out of them on save.
            FormatOptions fo = uiApp.ActiveUIDocument.Document.GetUnits().GetFormatOptions(UnitType.UT_Length);

            if (settings != null)
            {
                // Rounding applies only to the text shown: a converted value of 0.123456 appears
                // as 0.123, and saving it unchanged stores the rounded value.
                f.tbValue.Text = Math.Round(
                    MyUnit.CovertFromAPI(
                    fo.DisplayUnits, settings.GapDistanceInFeet), 3).ToString();
                // Matched against the ShorteningType column, so the stored enum value selects its
                // row.
                f.comboBoxValues.SelectedValue = settings.ShorteringType;
            }
            else
            {
                f.tbValue.Text = "0";
                f.comboBoxValues.SelectedValue = WallShorteningType.AtBothEnds;
            }

            if (f.ShowDialog() == DialogResult.OK)
            {
                // The cast holds because the value column stores the enum values themselves.
                WallShorteningType wst = (WallShorteningType)f.comboBoxValues.SelectedValue;
                double dist = 0;
                // When the text does not parse, TryParse sets dist to 0, so a gap of zero is
                // saved.
                Double.TryParse(f.ReturnValue, out dist);
                // A fresh object is saved, so only the two values taken from the dialog are
                // written.
                WallJoinsConfiguration settingsToSave = new WallJoinsConfiguration();
                settingsToSave.ShorteringType = wst;
                settingsToSave.GapDistanceInFeet = MyUnit.CovertToAPI(dist, fo.DisplayUnits);

                ApplicationData.SerializeXml(settingsToSave, XmlFileName);
            }
        }

        /// <summary>
        /// The column names must match the DisplayMember and ValueMember set on the combo box. The
        /// values are kept as the enum's own values (an enum-typed column may keep its numbers), so
        /// that SelectedValue finds the stored type.
        /// </summary>
        private static DataTable GetShorteningTypesDt()
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("ShorteningType", typeof(object));

            dt.Columns.Add("Name", typeof(string));

            dt.Rows.Add(WallShorteningType.AtStartPoint, Localization.GetString("globalCaptionStartPoint"));

            dt.Rows.Add(WallShorteningType.AtEndPoint, Localization.GetString("globalCaptionEndPoint"));

            dt.Rows.Add(WallShorteningType.AtBothEnds, Localization.GetString("globalCaptionBothEnds"));

            return dt;
        }
    }
}
