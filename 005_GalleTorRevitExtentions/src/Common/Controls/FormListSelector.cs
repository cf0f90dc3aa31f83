using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Picks one entry of a list of names, each with the object it stands for (which may be null); OK or a
    /// double click takes the selected entry.
    /// </summary>
    public partial class FormListSelector : Form
    {
        readonly List<KeyValuePair<string, object>> _items;

        /// <summary>The object of the entry taken, set on OK.</summary>
        public object SelectedId { get; private set; }

        public FormListSelector(List<KeyValuePair<string, object>> items)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            _items = items ?? new List<KeyValuePair<string, object>>();
            foreach (KeyValuePair<string, object> item in _items)
                listBoxItems.Items.Add(item.Key);
            if (listBoxItems.Items.Count > 0)
                listBoxItems.SelectedIndex = 0;
        }

        void Accept()
        {
            if (listBoxItems.SelectedIndex < 0)
                return;
            SelectedId = _items[listBoxItems.SelectedIndex].Value;
            DialogResult = DialogResult.OK;
            Close();
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            Accept();
        }

        void listBoxItems_DoubleClick(object sender, EventArgs e)
        {
            Accept();
        }
    }
}
