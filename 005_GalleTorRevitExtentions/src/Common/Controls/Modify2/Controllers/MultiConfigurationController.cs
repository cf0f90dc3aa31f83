/*
 * Adds Save and Open items to an element browser's grid context menu, and keeps named copies of
 * the browser's selected-parameters and grouping XML files for each category. InitController must
 * run first: it reads both file names from the browser's controller and inserts the menu items.
 * Save copies the two current files into the category's subfolder as sp_<name>.xml and
 * sg_<name>.xml. Open lists the sp_ files there in a FormShowData dialog, copies the chosen pair
 * back over the current files and asks the hosting form to close and refresh. Both actions need
 * exactly one selected category.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Ac.Gui;
using Ac.Mui;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.Common.Interfaces;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Utilities;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Microsoft.VisualBasic;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    public class MultiConfigurationController
    {
        /// <summary>
        /// Relative root for saved configurations; each category gets its own subfolder, resolved
        /// through ApplicationData.GetFileName.
        /// </summary>
        private const string _multiConfigurationFolder = "MC";

        /// <summary>
        /// Current settings file names taken from the controller; Save reads these files and Open
        /// overwrites them.
        /// </summary>
        private string selectedParametersFileName;
        private string groupingFileName;
        private ElementBrowserModify2 _elementBrowser;
        private UIApplication _uiApp;
        private Document _document;

        //Controls
        private ToolStripSeparator miSeparatorMultiConfiguration;
        private ToolStripMenuItem miOpen;
        private ToolStripMenuItem miSave;
        #region Public methods
        /// <summary>
        /// Fields are filled and menu items added only when the browser's controller is an
        /// ElementInfoControlerModify2; otherwise the call does nothing.
        /// </summary>
        public void InitController(ref ElementBrowserModify2 elementBrowser)
        {
            _elementBrowser = elementBrowser;
            if (_elementBrowser.controler is ElementInfoControlerModify2 controler)
            {
                groupingFileName = controler.groupingFileName;
                selectedParametersFileName = controler.selectedParametersFileName;
                _uiApp = _elementBrowser.uiApp;
                _document = _elementBrowser.uiApp.ActiveUIDocument.Document;
                ContextMenuStrip gridContextMenu = elementBrowser.bidBrowser.GridContextMenu;

                // Reading Items[0] requires the grid menu to have at least one item; a leading
                // separator with this name is removed.
                if (gridContextMenu.Items[0].Name == "toolStripSeparator4")
                {
                    gridContextMenu.Items.RemoveAt(0);
                }

                //Insert separator  
                int index = GuiControlUtils.GetFirstMenuSeparatorIndex(gridContextMenu.Items) + 1;

                miSeparatorMultiConfiguration = new ToolStripSeparator() { Name = "miSeparatorMultiConfiguration" };
                // The new items go just after the first separator found by GuiControlUtils.
                gridContextMenu.Items.Insert(index, miSeparatorMultiConfiguration);

                //Open...
                miOpen = new ToolStripMenuItem()
                {
                    Name = "miOpen",
                    Text = "miOpen",
                };
                miOpen.Click += miOpen_Click;
                gridContextMenu.Items.Insert(index, miOpen);

                //Save as...
                miSave = new ToolStripMenuItem()
                {
                    Name = "miSave",
                    Text = "miSave"
                };
                miSave.Click += miSave_Click;
                // All three inserts reuse the same index, so each one pushes the earlier ones
                // down. With the first separator at 2, index is 3, and the final order is Save at
                // 3, Open at 4 and the separator at 5.
                gridContextMenu.Items.Insert(index, miSave);
            }
        }
        #endregion

        #region Events
        private void miOpen_Click(object sender, EventArgs e)
        {
            // Only parameter files with the sp_ prefix are listed; the matching grouping file is
            // derived from the chosen name.
            OpenConfiguration("sp_", "vz");
        }

        private void miSave_Click(object sender, EventArgs e)
        {
            SaveFile();
        }

        #endregion

        #region Private methods

        private void SaveFile()
        {
            // InputBox returns an empty string on Cancel, so cancelling or entering nothing saves
            // nothing.
            string info = Interaction.InputBox("vz", "", "", -1, -1);
            if (!string.IsNullOrEmpty(info))
            {
                List<string> catFilter = _elementBrowser.GetSelectedCategoriesNames();
                // Zero or several selected categories abort silently, since the subfolder is named
                // after a single category.
                if (catFilter.Count != 1)
                    return;

                // For category "Walls" and name "A", the copies become MC\Walls\sp_A.xml and
                // MC\Walls\sg_A.xml.
                string folder = Path.Combine(_multiConfigurationFolder, catFilter[0]);
                string sourcePartamFileName = ApplicationData.GetFileName(selectedParametersFileName, ApplicationData.FileExistsAction.None);
                string sourceGroupFileName = ApplicationData.GetFileName(groupingFileName, ApplicationData.FileExistsAction.None);
                // Both current files must exist; otherwise nothing is copied.
                if (!File.Exists(sourcePartamFileName) || !File.Exists(sourceGroupFileName))
                    return;
                string destPartamFileName = ApplicationData.GetFileName(Path.Combine(folder, "sp_" + info + ".xml"), ApplicationData.FileExistsAction.Delete);
                string destGroupFileName = ApplicationData.GetFileName(Path.Combine(folder, "sg_" + info + ".xml"), ApplicationData.FileExistsAction.Delete);

                // File.Copy without overwrite throws if a file remains at the destination, and
                // SaveFile has no try block, so such errors reach the click handler.
                File.Copy(sourcePartamFileName, destPartamFileName);
                File.Copy(sourceGroupFileName, destGroupFileName);
            }
        }
        private void OpenConfiguration(string filePrefix, string formCaption)
        {
            try
            {
                List<string> catFilter = _elementBrowser.GetSelectedCategoriesNames();
                if (catFilter.Count != 1)
                    return;

                string folder = Path.Combine(_multiConfigurationFolder, catFilter[0]);
                // A missing folder makes Directory.GetFiles throw; the outer catch logs it and the
                // dialog is never shown.
                string path = ApplicationData.GetFileName(folder, ApplicationData.FileExistsAction.None);

                string[] filePaths = Directory.GetFiles(path);
                DataTable providersDataTable = new DataTable();
                providersDataTable.Columns.Add("FullPath");
                providersDataTable.Columns.Add("Files");

                foreach (string filePath in filePaths)
                {
                    try
                    {
                        string fileName = Path.GetFileName(filePath);
                        // Names shorter than the prefix make Substring throw, and the inner catch
                        // skips them. For example, "sp_A.xml" becomes a row with its full path and
                        // the display name "A".
                        if (fileName.Substring(0, filePrefix.Length) == filePrefix)
                            providersDataTable.Rows.Add(new object[] { filePath, Path.GetFileNameWithoutExtension(fileName).Substring(filePrefix.Length) });
                    }
                    catch { }
                }
                // The dialog shows the rows sorted by display name.
                providersDataTable.DefaultView.Sort = "Files";

                GC.Collect();

                //For Hide FullProvider path
                string directoryCaption = Localization.GetString("globalCaptionFiles");
                FormShowData showForm = new FormShowData(
                    providersDataTable.DefaultView,
                    formCaption,
                    DataGridViewSelectionMode.FullRowSelect,
                    new bool[] { false, true },
                    new int[] { 10, 250 },
                    new string[] { "FullPath", directoryCaption },
                    1,
                    new System.Drawing.Size(550, 300));
                ToolStripMenuItem item = new ToolStripMenuItem()
                {
                    Name = "vzTestToolStripMenuItem",
                    Size = new System.Drawing.Size(118, 22),
                    Text = "vz 444444"
                };
                item.Click += vzTestToolStripMenuItem_Click;
                showForm.ShowDialog();
                // Files are replaced only after OK with exactly one selected row.
                if (showForm.DialogResult == DialogResult.OK && showForm.dataGrid.SelectedRows.Count == 1)
                {
                    DataGridViewRow row = showForm.dataGrid.SelectedRows[0];
                    // Only the display name is read back; both source paths are rebuilt from it
                    // under the same category folder.
                    string info = row.Cells["Files"].Value.ToString();

                    //Clear if exists
                    string partamSourceFileName = Path.Combine(folder, "sp_" + info + ".xml");
                    string groupSourceFileName = Path.Combine(folder, "sg_" + info + ".xml");
                    string partamSourceFileName2 = ApplicationData.GetFileName(partamSourceFileName, ApplicationData.FileExistsAction.None);
                    string groupSourceFileName2 = ApplicationData.GetFileName(groupSourceFileName, ApplicationData.FileExistsAction.None);

                    string partamDestFileName = ApplicationData.GetFileName(selectedParametersFileName, ApplicationData.FileExistsAction.Delete);
                    string groupDestFileName = ApplicationData.GetFileName(groupingFileName, ApplicationData.FileExistsAction.Delete);

                    // The parameters file is copied first, so a missing sg_ file throws after that
                    // file has already been replaced; the outer catch then logs the error.
                    File.Copy(partamSourceFileName2, partamDestFileName);
                    File.Copy(groupSourceFileName2, groupDestFileName);

                    // The host form is asked to close and refresh only if it implements
                    // IExitCodes.
                    if (_elementBrowser.FindForm() is IExitCodes exitCodes)
                        exitCodes.CloseDataRefresh();
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged; the user gets no message.
                DebugUtils.WriteLine(" ProceedFiles(string dirNorm)  ", ex);
            }
        }

        private void vzTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        #endregion


    }
}
