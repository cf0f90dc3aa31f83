/*
 * Specializes the modeless Modify2 grid controller with a command that calculates elevation from
 * the host level, placed after the inherited calculate-elevations item. Each time the context menu
 * opens, several inherited commands are hidden, separators are tidied and the new item is shown.
 * Clicking the item runs a task through TaskExecutor. The task reads the category and parameter
 * from the grid, opens a modeless transaction, writes elevations, registers the parameter with the
 * browser and refreshes it. The transaction is committed in a finally block.
 */
using System;
using Ac.Mui;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;

using GalleTor.Revit.Extentions.Common.Controls.SortMark;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

using System.Collections.Generic;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// smart hangers
    /// </summary>
    public class SmartHangersMenuController:Modify2CommonCommandsCntrollerModless
    {
        #region menu items


        /// <summary>
        /// Created in InitalizeMenu and set visible on each menu opening, after the hide pass.
        /// </summary>
        ToolStripMenuItem menuItemCalcElevationFromHostLevel;



        #endregion



        #region INIT

        /// <summary>
        /// It must run after base.InitController, because it inserts the item relative to the
        /// inherited menuItemCalculateElevations.
        /// </summary>
        public void InitalizeMenu()
        {

            menuItemCalcElevationFromHostLevel = CalculateElevationFromHostLevelCommand.GetToolStripItem();
            menuItemCalcElevationFromHostLevel.Click += menuItemCalculateElevationFromHost_Click;
           
            AddMenuItemAfterItem(menuItemCalcElevationFromHostLevel, menuItemCalculateElevations);

        }

        /// <summary>
        /// Order: the base controller builds the menu, then the Opening hook is attached, then the
        /// custom item is inserted.
        /// </summary>
        public override void InitController(ref ElementBrowserModify2 elementBrowser)
        {
            base.InitController(ref elementBrowser);
            this.GridContextMenu.Opening += Grid_Opening;
            InitalizeMenu();
        }

        /// <summary>
        /// The hide pass runs on every opening, and separators are cleaned up after it, since
        /// hidden items can leave separators next to each other.
        /// </summary>
        private void Grid_Opening(object sender, EventArgs e)
        {
            this.HideUnnessesacryCommands();
            this.RemoveDoubleSeparators();
            this.menuItemCalcElevationFromHostLevel.Visible = true;
        }

        void HideUnnessesacryCommands()
        {
            try
            {
                this.Hide("menuItemCalculateCoordinates");
                // The item this command is anchored after is hidden, while the new item itself
                // stays visible.
                this.Hide("menuItemCalculateElevations");

                this.Hide("menuItemWriteHandFlipOrientation");
                this.Hide("menuItemChangeType");
                this.Hide("menuItemReplaceElement");
                this.Hide("menuItemReplaceType");

                this.Hide("miCalculateValue");
            }
            catch
            {
            }
        }

        void Hide(string name)
        {
            try
            {
                // The string indexer returns null for an unknown name, so the resulting exception
                // is swallowed and missing items are ignored.
                this.GridContextMenu.Items[name].Visible = false;
            }
            catch
            {
            }

        }

        #endregion

        #region MENU EVENTS   

        private void menuItemCalculateElevationFromHost_Click(Object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateElevationFromHost_ClickTask(sender, e), "");
        }
        private void menuItemCalculateElevationFromHost_ClickTask(Object sender, EventArgs e)
        {
            var doc = this._elementBrowser.uiApp.ActiveUIDocument.Document;
            Category category = null;
            string parameterName = string.Empty;
            List<Element> selectedElements = new List<Element>();


            DataGridView DataGridView = this._elementBrowser.bidBrowser.DataGridView;

            bool mixed = false;

            // Elevations are written as Double length values; storageType is also passed to the
            // grid reader, and parameterType is used when a parameter has to be picked.
            var storageType = StorageType.Double;
            var parameterType = ParameterType.Length;

            try
            {
                // When this returns false, nothing is changed, but the finally block still runs
                // CommitModelessTransaction(false).
                bool can = CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out mixed, ref category, ref parameterName, ref selectedElements, ref DataGridView, doc, storageType);
                if (can)
                {
                    this.StartTransactionForModeless(this.menuItemCalcElevationFromHostLevel.Name);

                    // With a mixed result, the parameter name comes from
                    // InstaceTextParametersGetter, limited to length parameters of the category.
                    if (mixed)
                    {
                        parameterName = InstaceTextParametersGetter.GetParameter(doc, category, "", parameterType);
                    }

                    // A blank name stops the task here; the finally block still runs.
                    if (string.IsNullOrWhiteSpace(parameterName))
                        return;

                    selectedElements = this._elementBrowser.GetSelectedElements();

                    // A single selected element with a known category expands to every browser
                    // element of that category. Example: one selected row of a category means all
                    // of that category's elements get an elevation.
                    if ((selectedElements.Count == 1) && (category != null))
                    {
                        selectedElements = this._elementBrowser.GetAllElementsAsElementsForCategory(category.Id.IntegerValue);
                    }

                    CalculateElevationFromHostLevelCommand.CalculateElevation(selectedElements, parameterName, storageType);

                    // Registers the parameter as a browser column, then refreshes the data for
                    // that parameter only.
                    this._elementBrowser.AddToAllParametersIfNeeded(parameterName, selectedElements);
                    this._elementBrowser.AddToSelectedParameters(parameterName);
                    this._elementBrowser.RefreshDataLIGHT(parameterName);
                }

            }
            catch (Exception ex)
            {
                // Errors are shown to the user and not rethrown, so the transaction is still
                // committed in the finally block.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            finally
            {
                this.CommitModelessTransaction(false);
            }

        }

        #endregion
    }
}
