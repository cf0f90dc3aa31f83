/*
 * Adds a "Show Selected Elements" command to the top of the element browser's grid context menu,
 * with a separator below it. The click handler filters the grid down to the current selection. If
 * that leaves no rows, it reloads the browser data and filters again, using the elements captured
 * before the first pass.
 */
using Ac.Mui;
using System;
using System.Text;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using System.Windows.Forms;
using GalleTor.Utilities;


namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    public class Modify2CommonCommandsCntrollerModless : Modify2CommonCommandsCntroller
    {
        public override void InitController(ref ElementBrowserModify2 elementBrowser)
        {
            base.InitController(ref elementBrowser);

            // The separator goes in at index 0 first; the menu item inserted at index 0 below
            // pushes it to index 1, so the menu reads item, separator, then the inherited items.
            var menuItemSeparatorModless = new ToolStripSeparator();
            menuItemSeparatorModless.Name = "menuItemSeparatorModless";
            this.GridContextMenu.Items.Insert(0,menuItemSeparatorModless);

            var menuItemShowSelectedElements = new ToolStripMenuItem();
            menuItemShowSelectedElements.Name = "menuItemFilterSelectedElemnts";
            menuItemShowSelectedElements.Size = new System.Drawing.Size(203, 22);
            menuItemShowSelectedElements.Text = Ac.Mui.Localization.GetString("menuItemShowSelectedElements", "Show Selected Elements");
            menuItemShowSelectedElements.Click += menuItemFilterSelectedEleemnts_Click;

            this.GridContextMenu.Items.Insert(0, menuItemShowSelectedElements);
        }


        void menuItemFilterSelectedEleemnts_Click(Object sender, EventArgs e)
        {
            // Captured before any filtering, so it can serve as the filter list for the retry
            // after a full reload.
            var oldElements = this.GetSelectedElementsOfBrowserCategories();

            // The first pass passes null; the captured list is passed only on the retry below.
            this.FilterSelectedElements(null);

            this._elementBrowser.SetRowsCountCallBack(this._elementBrowser.bidBrowser.dataGridView.RowCount);

            // An empty grid triggers a full data reload and a second filter pass with the captured
            // list.
            if (this._elementBrowser.bidBrowser.dataGridView.RowCount == 0)
            {
                this._elementBrowser.RefreshDataHEAVY(false, false);

                // With nothing captured, there is nothing to filter by, so the reloaded grid is
                // left as it is.
                if (oldElements.IsNullOrEmptyIList())
                    return;

                FilterSelectedElements(oldElements);
                this._elementBrowser.SetRowsCountCallBack(this._elementBrowser.bidBrowser.dataGridView.RowCount);
            }

        }
    }
}
