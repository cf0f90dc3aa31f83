/*
 * Lets the user pick a rule's parameters in a list-box collector, with an optional toleration text
 * box underneath. The AllParameters and SelectedParameters setters keep the list objects and load
 * their items into the collector. When the collector raises ItemsChanged, the kept selected list
 * is refilled from the collector's picks and ParametersChanged fires. Typing in the toleration box
 * passes the text straight to TolerationTextChanged.
 */
using System;
using System.ComponentModel;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;

using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls
{
    /// <summary>
    /// Chooses parameters and their order for one rule. The chosen list is edited in place, so the
    /// configuration that handed it over sees every change.
    /// </summary>
    public partial class SMParameterCollector
    {
        /// <summary>
        /// Carries no arguments, so handlers read SelectedParameters, which is already refilled
        /// when this fires.
        /// </summary>
        public delegate void ParametersChangedEventHandler();
        public event ParametersChangedEventHandler ParametersChanged;

        /// <summary>
        /// Called with the toleration text as the user types it.
        /// </summary>
        [Browsable(false)]
        public Action<string> TolerationTextChanged;

        /// <summary>
        /// Neither list is ever null, because both setters turn null into an empty list.
        /// </summary>
        private SMParameters _allParameters = new SMParameters();
        private SMParameters _selectedParameters = new SMParameters();
        private bool _haveToleration;

        public SMParameterCollector()
        {
            InitializeComponent();
            // Must run after InitializeComponent, since the setter touches
            // TableLayoutPanelToleration.
            HaveToleration = false;
            Load += SMParameterCollector_Load;
        }

        private void SMParameterCollector_Load(object sender, EventArgs e)
        {
            // Runs at Load, replacing the designer's label text with the localized one.
            this.LabelToleration.Text = Localization.GetString("SMParameterCollector_LabelToleration", "Toleration:");
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SMParameters AllParameters
        {
            get { return _allParameters; }
            set
            {
                _allParameters = value ?? new SMParameters();
                // The collector's offered items are rebuilt from the new list, so later additions
                // to that list object do not show until the setter runs again.
                MyListBoxCollectorParameters.AllItems = _allParameters.ToMyListBoxItems();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SMParameters SelectedParameters
        {
            get { return _selectedParameters; }
            set
            {
                _selectedParameters = value ?? new SMParameters();
                MyListBoxCollectorParameters.SelectedItems = _selectedParameters.ToMyListBoxItems();
            }
        }

        public bool Sorted
        {
            // Kept only on the collector, with no field here.
            get { return MyListBoxCollectorParameters.Sorted; }
            set { MyListBoxCollectorParameters.Sorted = value; }
        }

        /// <summary>
        /// Shows the toleration box under the lists.
        /// </summary>
        public bool HaveToleration
        {
            get { return _haveToleration; }
            set
            {
                _haveToleration = value;
                this.TableLayoutPanelToleration.Visible = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string TolerationText
        {
            get { return this.TextBoxToleration.Text; }
            set { this.TextBoxToleration.Text = value; }
        }

        private void MyListBoxCollectorParameters_ItemsChanged(object sender, EventArgs e)
        {
            // Reads the collector's picks before Clear, then refills the same list object rather
            // than assigning a new one.
            SMParameters selected = new SMParameters(MyListBoxCollectorParameters.SelectedItems);
            _selectedParameters.Clear();
            _selectedParameters.AddRange(selected);

            // Null when nobody has subscribed.
            if (ParametersChanged != null)
                ParametersChanged();
        }

        private void TextBoxToleration_TextChanged(object sender, EventArgs e)
        {
            // A public field that stays null unless a caller assigns it.
            if (TolerationTextChanged != null)
                TolerationTextChanged(this.TextBoxToleration.Text);
        }
    }
}
