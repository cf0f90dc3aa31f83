/*
 * Builds the WinForms tree that groups bid data rows by the selected group fields and records
 * which table rows sit under each deepest node. UpdateTree first clears the tree and the
 * node-to-rows map kept on the UcBidData, then adds a root node. It then walks the table's default
 * view, descending one level per group field, reusing a child whose tag holds an equal value or
 * adding a new one. Each row is filed under the node where its descent ends. The view may be
 * sorted by the group fields for the build and is unsorted afterwards. When a row filter matches
 * at least one element, rows whose element fails it are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using Ac;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows;
using System.Windows.Controls;

using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.BIDGUI.Interfaces;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.BIDGUI.Utils;

namespace GalleTor.Revit.Extentions.BIDGUI.TreeViewControllers
{
    /// <summary>
    /// Holds no state of its own apart from the UcBidData reference: the tree, the row map, the
    /// group fields and the data holder all live on that control, which must be set before
    /// UpdateTree is called.
    /// </summary>
    public class BidDataTreeViewController : IBidDataTreeViewController, ITreeViewController
    {
        #region Field

        private UcBidData _bidData;

       

        #endregion

        #region Property

        public UcBidData BidData
        {
            get
            {
                return _bidData;
            }
            set
            {
                _bidData = value;
            }
        }

       

        #endregion

        #region Constructor

        public BidDataTreeViewController()
        {}

        /// <summary>
        /// Binds the controller to the control whose tree it rebuilds; the parameterless
        /// constructor leaves BidData null until the property is set.
        /// </summary>
        public BidDataTreeViewController(UcBidData bidData)
        {
            _bidData = bidData;
        }

        #endregion

        #region Private Methods

       
        #endregion

        #region Public Methods


        public void UpdateTree()
        {
            // The row map is emptied or created even when the table turns out to be empty, so
            // after any call it never holds nodes from an earlier tree.
            if (_bidData.TreeRows != null)
            {
                _bidData.TreeRows.Clear();
            }
            else
            {
                _bidData.TreeRows = new Dictionary<TreeNode, List<DataRow>>();
            }
            BidData.treeView.Nodes.Clear();

            // With no holder, no table or zero rows the tree stays empty, with not even a root
            // node.
            if (BidData.BidDataHolder != null && BidData.BidDataHolder.DT != null && BidData.BidDataHolder.DT.Rows.Count > 0)
            {
                // Repainting is suspended until EndUpdate further down, so adding many nodes does
                // not redraw the control for each one.
                BidData.treeView.BeginUpdate();

                // The order of the group fields sets the tree levels; for example, fields [Level,
                // Category] give root, then a node per level value, then a node per category value
                // within it.
                BidData.GroupFields = BidData.FormContentController.GetSelectedGroupFields();

                TreeNode root = null;

                // The root caption is chosen in this order: an explicit TreeViewRootName, then the
                // project information name, then a localized generic caption.
                if (string.IsNullOrEmpty(BidData.TreeViewRootName))
                {
                    if (!string.IsNullOrWhiteSpace(BidData.BidDataHolder.DocumentHolder.ProjectInformationName))
                    {
                        root = BidData.treeView.Nodes.Add(BidData.BidDataHolder.DocumentHolder.ProjectInformationName);
                    }
                    else
                    {
                        root = BidData.treeView.Nodes.Add(Ac.Mui.Localization.GetString("globalCaptionDocument"));
                    }
                }
                else
                {
                    root = BidData.treeView.Nodes.Add(BidData.TreeViewRootName);
                }

                if (BidData.FilterAndSortControl.SortTreeView)
                {
                    // Sorting the view by the group fields puts rows with equal values next to
                    // each other; if building the sort string or applying it throws, the tree is
                    // built in the current view order.
                    try
                    {
                        string sortBy = DataSetUtilities.GetSortString4DataView(BidData.GroupFields);

                        BidData.BidDataHolder.DT.DefaultView.Sort = sortBy;
                    }
                    catch {}
                }

                // Rows are only held back from the tree when the selection is not from a pick, a
                // row filter is present, the holder is not limited to selected elements, and at
                // least one of all elements passes the filter; a filter that matches nothing
                // leaves every row visible instead of producing an empty tree.
                bool show_Only_filtered_by_row_in_left_panel = false;

                try
                {
                    if (_bidData
                        != null &&
                        _bidData.FormMultiConfigurationController
                        != null &&
                        _bidData.FormMultiConfigurationController.SortFilterController
                        != null &&
                        !_bidData.FormMultiConfigurationController.SortFilterController.FromSelection
                        &&
                        _bidData.FilterAndSortControl
                        != null &&
                        _bidData.FilterAndSortControl.RowFilterForElements
                        != null &&
                        _bidData.FilterAndSortControl.RowFilterForElements.Count > 0
                        &&
                        _bidData.BidDataHolder != null &&
                        !_bidData.BidDataHolder.WorkOnlyWithSelectedElements
                        )
                    {
                        List<ElementInfoCS> Items = _bidData.BidDataHolder.AllElements;

                        if (Items.Any(x => _bidData.FilterAndSortControl.CheckElement(_bidData.FilterAndSortControl.RowFilterForElements, x)))
                        {
                            show_Only_filtered_by_row_in_left_panel = true;
                        }
                    }
                }
                catch { }


                foreach (DataRowView rowDataview in BidData.BidDataHolder.DT.DefaultView)
                {
                    DataRow rowData = rowDataview.Row;
                    

                    TreeNode childNode = root;

                    // The row's element is rebuilt from the row and tested against the same
                    // filter; a failing row gets no nodes and no map entry, while an exception in
                    // the test keeps the row.
                    if (show_Only_filtered_by_row_in_left_panel && rowDataview.Row != null)
                    {
                        try
                        {
                            if (!_bidData.FilterAndSortControl.CheckElement(_bidData.FilterAndSortControl.RowFilterForElements, BidDataUtils.GetElementInfoFromDataGridRow(rowDataview.Row, _bidData.BidDataHolder.DocumentHolder.Doc, false)))
                            {
                                continue;
                            }
                        }
                        catch { }
                    }

                    // A group field that is not a column of the table adds no level, so the row's
                    // descent simply continues from the current node.
                    foreach (string item in BidData.GroupFields)
                    {
                        if (BidData.BidDataHolder.DT.Columns.Contains(item))
                        {
                            var nodeValue = rowData[item];

                            TreeNode currentNode = null;

                            // Siblings are matched by the tag's stored FieldValue, not by node
                            // text, using Equals on the raw cell value.
                            foreach (TreeNode tn in childNode.Nodes)
                            {
                                BidBrowserTreeViewTag btvt = tn.Tag as BidBrowserTreeViewTag;

                                if (nodeValue.Equals(btvt.FieldValue))
                                {
                                    currentNode = tn;

                                    break;
                                }
                            }

                            if (currentNode == null)
                            {
                                // An empty value is shown with a localized caption, but the tag
                                // keeps the raw value, so later rows with the same empty value
                                // still match this node.
                                if (nodeValue == null || string.IsNullOrEmpty(nodeValue.ToString()))
                                {
                                    currentNode = childNode.Nodes.Add(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                                }
                                else
                                {
                                    currentNode = childNode.Nodes.Add(nodeValue.ToString());
                                }

                                currentNode.Tag = new BidBrowserTreeViewTag(item, nodeValue, null);
                            }

                            childNode = currentNode;
                        }
                    }

                    // Rows are keyed by the deepest node reached; with no usable group fields
                    // every row is filed under the root.
                    if (!_bidData.TreeRows.ContainsKey(childNode))
                    {
                        _bidData.TreeRows.Add(childNode, new List<DataRow>());
                    }
                    _bidData.TreeRows[childNode].Add(rowData);
                }

                BidData.treeView.EndUpdate();
                root.Expand();
                
                BidData.treeView.SelectedNode = root;

                if (BidData.FilterAndSortControl.SortTreeView)
                { 
                    // Clearing the sort string returns the default view to table order for
                    // whatever reads it next.
                    BidData.BidDataHolder.DT.DefaultView.Sort = "";
                }
            }
        }

        #endregion
    }
}
