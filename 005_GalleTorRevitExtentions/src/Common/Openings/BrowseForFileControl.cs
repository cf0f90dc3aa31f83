/*
 * Adds a file-picker row and a "show host" checkbox to the top controls of an element browser by
 * rebuilding its layout, on top of the multi-configuration controller behaviour. InitController
 * stores the browser, registers this controller on it and calls RefreshControls, which finds the
 * top table by name, builds the label, text box and Browse button, and places them according to
 * ShowBrowseForFile. Clicking Browse asks for a path, through the promptForFile delegate or an
 * XML-filtered OpenFileDialog, and passes any non-blank path to buttonBrowseClick through
 * TaskExecutor. CloseDataRefresh clears selection-based filtering, calls refreshCallback and
 * reapplies the browser's sort filter. Exceptions in the constructor, InitController,
 * RefreshControls and CloseDataRefresh are caught and ignored.
 */
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using GalleTor.Utilities;
using Ac.Gui;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Openings
{
   public class BrowseForFileControl: Modless_MulticonfigurationController
    {
       /// <summary>
       /// Read only inside RefreshControls, so it must be set before InitController or the next
       /// refresh: true puts the browse row on top, false puts only the checkbox in row 0.
       /// </summary>
       public bool ShowBrowseForFile = true;
       private TableLayoutPanel _tlpBrowseForFile;
       /// <summary>
       /// Created once with the controller, while the browse label, text box and button are created
       /// again on every RefreshControls call.
       /// </summary>
       public CheckBox _checkBoxShowHideHost = new CheckBox();
       private Label _lblBrowse;
       public Button _buttonBrowse;
       public TextBox _tbBrowse;
       private string _faceBasedOpening;
       private string _labelFile;
       private string _browse;
       private string _host;

       /// <summary>
       /// Called on a TaskExecutor task with the chosen path and false; its return value is
       /// ignored.
       /// </summary>
       public Func<string, bool, bool> buttonBrowseClick;
       /// <summary>
       /// Called with an empty string from CloseDataRefresh; its return value is ignored.
       /// </summary>
       public Func<string, bool> refreshCallback;
       /// <summary>
       /// When set, replaces the built-in OpenFileDialog in PromptToOpenFile.
       /// </summary>
       public Func<string> promptForFile;
       public BrowseForFileControl(string ConfigurationFolder, string faceBasedOpening = "Face Based Opening",string labelFile = "File:", string browse = "Browse...", string host = "Show Opening's Host")
            : base(ConfigurationFolder)
        {
            try
            {
                // The checkbox caption comes from localization, with "Show Opening's Host" as the
                // fallback text.
                host = Localization.GetString("labelShowOpeningHost", "Show Opening's Host");
                _faceBasedOpening = faceBasedOpening;
                // The file label is the localized menuItemFile text with a colon appended, so a
                // value X is shown as "X:".
                _labelFile = Localization.GetString("menuItemFile") + ":";
                _browse = browse;
                _host = host;
                if (SortFilterController != null)
                {
                    SortFilterController.FromSelection = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets _elementBrowser before RefreshControls runs, because RefreshControls looks up its
        /// controls by name on that browser.
        /// </summary>
        public void InitController(ref ElementBrowserModify2 elementBrowser)
        {
            _elementBrowser = elementBrowser;
            try
            {
                // If SortFilterController is null the exception is swallowed and setup continues.
                SortFilterController.FromSelection = false;
            }
            catch
            {

            }
            // Registers this instance as the browser's multi-configuration controller, which
            // CloseDataRefresh later reads back to reapply the sort filter.
            _elementBrowser.FormMultiConfigurationController = this;
            RefreshControls();
        }

        /// <summary>
        /// Turns selection-based filtering off, notifies refreshCallback and reapplies the sort
        /// filter of whatever controller the browser now holds; any exception is swallowed.
        /// </summary>
        public override void CloseDataRefresh()
        {
            if (SortFilterController != null)
            {
                SortFilterController.FromSelection = false;
            }
            try
            {
                if (this.refreshCallback != null)
                {
                    this.refreshCallback("");
                }
                if (_elementBrowser.FormMultiConfigurationController != null && _elementBrowser.FormMultiConfigurationController.SortFilterController != null)
                {
                    _elementBrowser.FormMultiConfigurationController.SetSortFilter();
                }
            }
            catch
            {
            }
        }

       /// <summary>
       /// Referesh Controls
       /// </summary>
        public override void RefreshControls()
        {
            base.RefreshControls();
            try
            {
                // If this named panel is missing, nothing is laid out and IsLoaded stays
                // unchanged.
                var tableLayoutPanel = GuiControlUtils.GetControlByName(_elementBrowser, "tableLayoutPanelTopControls") as TableLayoutPanel;

                // The base panel named by panelTableLayoutControlName is hidden whenever it is
                // found.
                var panelTableLayout = GuiControlUtils.GetControlByName(_elementBrowser, panelTableLayoutControlName) as TableLayoutPanel;

                if (panelTableLayout != null)
                {
                    panelTableLayout.Visible = false;
                }

                if (tableLayoutPanel != null)
                {
                    tableLayoutPanel.Margin = new Padding(0, 0, 0, 0);
                    tableLayoutPanel.Padding = new Padding(0, 0, 0, 0);
                    // Row 0 holds the browse row or the checkbox, and row 1 holds the controls
                    // moved below it.
                    tableLayoutPanel.RowCount = 2;

                    _tlpBrowseForFile = new TableLayoutPanel();
                    _tlpBrowseForFile = new TableLayoutPanel();
                    _lblBrowse = new Label();
                    _tbBrowse = new TextBox();
                    _buttonBrowse = new Button();
                    _tlpBrowseForFile.SuspendLayout();

                    InitalizeBrowseControls();
                    //
                    // _tlpBrowseForFile
                    //
                    _tlpBrowseForFile.AutoSize = true;
                    _tlpBrowseForFile.Margin = new Padding(0, 0, 0, 0);
                    _tlpBrowseForFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                    _tlpBrowseForFile.ColumnCount = 3;
                    _tlpBrowseForFile.ColumnStyles.Add(new ColumnStyle());
                    _tlpBrowseForFile.ColumnStyles.Add(new ColumnStyle());
                    _tlpBrowseForFile.ColumnStyles.Add(new ColumnStyle());
                    _tlpBrowseForFile.Controls.Add(this._lblBrowse, 0, 0);
                    _tlpBrowseForFile.Controls.Add(this._tbBrowse, 1, 0);
                    _tlpBrowseForFile.Controls.Add(this._buttonBrowse, 2, 0);
                    _tlpBrowseForFile.Location = new System.Drawing.Point(12, 12);
                    _tlpBrowseForFile.Name = "_tlpBrowseForFile";
                    _tlpBrowseForFile.RowCount = 1;
                    _tlpBrowseForFile.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
                    _tlpBrowseForFile.Size = new System.Drawing.Size(749, 29);
                    _tlpBrowseForFile.TabIndex = 0;


                    // Browse mode: add a column, move the dynamic-section checkbox and the
                    // row-count labels into row 1, and span the browse row across every column of
                    // row 0.
                    if (ShowBrowseForFile)
                    {
                        tableLayoutPanel.ColumnCount += 1;

                        tableLayoutPanel.Controls.Remove(_elementBrowser.pnDynamicSection);
                        // The checkbox is detached from its own panel before it is added to the
                        // top table.
                        _elementBrowser._bem.PanelForDynamicSectionBox.Controls.Remove(_elementBrowser._bem.CheckBoxDynamicSectionBox);

                        tableLayoutPanel.Controls.Remove(_elementBrowser._bem.CheckBoxDynamicSectionBox);
                        tableLayoutPanel.Controls.Add(_elementBrowser._bem.CheckBoxDynamicSectionBox, 0, 1);


                        tableLayoutPanel.Controls.Remove(_elementBrowser.labelNumberOfRows);
                        tableLayoutPanel.Controls.Remove(_elementBrowser.labelNumberOfRowsValue);

                        // The row-count labels take the last two columns; for example, if
                        // ColumnCount was 6 it becomes 7, so they land in columns 5 and 6 of row
                        // 1.
                        tableLayoutPanel.Controls.Add(_elementBrowser.labelNumberOfRows, tableLayoutPanel.ColumnCount - 2, 1);
                        tableLayoutPanel.Controls.Add(_elementBrowser.labelNumberOfRowsValue, tableLayoutPanel.ColumnCount - 1, 1);


                        // Column 1, which holds the host checkbox, takes all remaining width, so
                        // the row-count labels sit at the right edge.
                        tableLayoutPanel.ColumnStyles[1] = new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F);
                        tableLayoutPanel.Controls.Add(this._checkBoxShowHideHost, 1, 1);

                        tableLayoutPanel.Controls.Add(this._tlpBrowseForFile, 0, 0);
                        // Spanning uses the updated ColumnCount, so the browse row covers the
                        // added column as well.
                        tableLayoutPanel.SetColumnSpan(this._tlpBrowseForFile, tableLayoutPanel.ColumnCount);
                    }
                    else
                    {
                        // Without the browse row, the checkbox gets 35 extra pixels of left margin
                        // and goes into column 5 of row 0.
                        this._checkBoxShowHideHost.Margin = new Padding(_checkBoxShowHideHost.Margin.Left+35, _checkBoxShowHideHost.Margin.Top, _checkBoxShowHideHost.Margin.Right, _checkBoxShowHideHost.Margin.Bottom);

                        tableLayoutPanel.Controls.Add(this._checkBoxShowHideHost, 5, 0);
                    }

                    _tlpBrowseForFile.ResumeLayout(false);
                    _tlpBrowseForFile.PerformLayout();

                    tableLayoutPanel.ResumeLayout(false);
                    tableLayoutPanel.PerformLayout();

                    //
                    // Set the Saved Configuration.
                    //
                    SetSavedConfiguration(null, null);
                    SetConfigurationControls();

                    IsLoaded = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only sets properties on controls that RefreshControls has just created and wires the
        /// Browse click; it adds nothing to a parent container.
        /// </summary>
        private void InitalizeBrowseControls()
        {
            //
            // _lblBrowse
            //
           
            this._lblBrowse.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._lblBrowse.Margin = new Padding(0, 3, 3, 3);
            this._lblBrowse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._lblBrowse.AutoSize = true;
            this._lblBrowse.Location = new System.Drawing.Point(3, 8);
            this._lblBrowse.Name = "_lblBrowse";
            this._lblBrowse.Size = new System.Drawing.Size(26, 13);
            this._lblBrowse.TabIndex = 0;
            this._lblBrowse.Text = _labelFile;
            //
            // _tbBrowse
            //
            this._tbBrowse.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._tbBrowse.Location = new System.Drawing.Point(35, 6);
            this._tbBrowse.Name = "_tbBrowse";
            this._tbBrowse.Size = new System.Drawing.Size(258, 20);
            this._tbBrowse.TabIndex = 1;
            //
            // _buttonBrowse
            //
            this._buttonBrowse.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._buttonBrowse.Location = new System.Drawing.Point(299, 3);
            this._buttonBrowse.Name = "_buttonBrowse";
            this._buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this._buttonBrowse.TabIndex = 2;
            this._buttonBrowse.Text = _browse;
            this._buttonBrowse.UseVisualStyleBackColor = true;
            // Each RefreshControls creates a new button, so this handler is attached once to each
            // button instance.
            this._buttonBrowse.Click += new EventHandler(buttonBrowse_Click);
            //
            // _checkBoxShowHideHost
            //
            this._checkBoxShowHideHost.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._checkBoxShowHideHost.AutoSize = true;
            this._checkBoxShowHideHost.Location = new System.Drawing.Point(618, 9);
            this._checkBoxShowHideHost.Name = "checkBoxShowHideHost";
            this._checkBoxShowHideHost.Size = new System.Drawing.Size(128, 17);
            this._checkBoxShowHideHost.TabIndex = 4;
            this._checkBoxShowHideHost.Text = _host;
            this._checkBoxShowHideHost.UseVisualStyleBackColor = true;
        }

        /// <summary>
        /// Returns the chosen path, or an empty string when the built-in dialog is not confirmed
        /// with OK; whatever promptForFile returns is passed on unchanged.
        /// </summary>
        public string PromptToOpenFile()
        {
            if (promptForFile == null)
            {
                String ret = "";
                OpenFileDialog fileDialog = new OpenFileDialog();
                // Only .xml files are offered by the built-in dialog.
                fileDialog.Filter = "XML files (*.xml)|*.xml";
                DialogResult result = fileDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    ret = fileDialog.FileName;
                }
                return ret;
            }
            else
            {
                return promptForFile();
                
            }

        }
        
        /// <summary>
        /// Does nothing when the path is null, empty or whitespace, or when no buttonBrowseClick is
        /// set.
        /// </summary>
        void buttonBrowse_Click(object sender, EventArgs e)
        {
            string fileName = PromptToOpenFile();
            if (!String.IsNullOrWhiteSpace(fileName) && buttonBrowseClick != null)
            {
                System.Action act = () =>
                {
                    buttonBrowseClick(fileName, false);
                };
                // The callback runs through TaskExecutor rather than being called directly from
                // the click handler.
                TaskExecutor.ExecuteTaskModalOrModless(act);
            }
        }

       
    }
}
