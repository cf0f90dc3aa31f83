/*
 * Rebuilds the WinForms tree of a BidBrowserModify2 from its ElementRelations rows. Each row is
 * placed under grouping nodes made from its field values, then under a node for its element, and
 * then gets one child node per related row. Every node that stands for data is registered in the
 * browser's _treeRows map with the DataRows it covers. Before UpdateTree runs, the bidBrowser
 * field must be set, along with its document, tables and tree.
 */
namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using Ac.Mui;
    using GalleTor.ElementExtentions;
    using GalleTor.Revit.Extentions;
    using GalleTor.Revit.Extentions.Common.Controls.Modify3;
    using GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes;
    using GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces;
    using GalleTor.Revit.Extentions.Utilities;
    using GalleTor.Revit.Extentions.Common.Controls.Modify2;
    internal class DefaultIntersectTreeViewController : ITreeViewController
    {
        /// <summary>
        /// Shared state: UpdateTree and both helpers read and write this browser's tree, tables and
        /// _treeRows map.
        /// </summary>
        public BidBrowserModify2 bidBrowser;

        public void UpdateTree(List<string> groupFields)
        {
            // Clearing the map together with the nodes keeps _treeRows from holding nodes that are
            // no longer in the tree.
            this.bidBrowser._treeRows.Clear();
            this.bidBrowser.treeView.Nodes.Clear();
            this.bidBrowser.treeView.BeginUpdate();
            TreeNode item = null;
            // The root node takes the project name only when the document, its project info and a
            // non-empty name all exist; otherwise it takes a localized caption.
            if (((this.bidBrowser._uidoc != null) && (this.bidBrowser._uidoc.Document != null)) && ((this.bidBrowser._uidoc.Document.ProjectInformation != null) && !string.IsNullOrEmpty(this.bidBrowser._uidoc.Document.ProjectInformation.Name)))
            {
                item = this.bidBrowser.treeView.Nodes.Add(this.bidBrowser._uidoc.Document.ProjectInformation.Name);
            }
            else
            {
                item = this.bidBrowser.treeView.Nodes.Add(Localization.GetString("globalCaptionDocument"));
            }
            TreeNode parent = item;
            foreach (DataRow row in this.bidBrowser.ElementRelations.Rows)
            {
                TreeNode node5;
                string key = row["ElementID"].ToString();
                DataRow dataRowUniqueID = this.bidBrowser.GetDataRowUniqueID(this.bidBrowser._dataTable, key);
                // Each relation row starts again from the root, so grouping paths never nest under
                // the previous row's nodes.
                parent = item;
                List<DataRow> relatedRows = this.bidBrowser.GetRelatedRows(key, this.bidBrowser._dataTable);
                // Passing false records the grouping leaf in _treeRows without its row, because
                // the row is attached to the element node that comes next. If no matching row is
                // found, the root is returned unchanged.
                parent = this.CreateNode(groupFields, parent, dataRowUniqueID, false);
                // If the instance node can't be made, the related rows attach directly to the
                // grouping leaf (or to the root).
                parent = this.CreateInsatnceNode(parent, dataRowUniqueID);
                if ((relatedRows != null) && (relatedRows.Count > 0))
                {
                    foreach (DataRow row3 in relatedRows)
                    {
                        GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag tag2;
                        ElementInfoCS ecs = row3["ZALTEZAElementHid"] as ElementInfoCS;
                        if (ecs != null && ecs.Element != null)
                        {
                            string strFamilyName = "";
                            string strTypeName = "";
                            string strTypeMark = "";
                            Autodesk.Revit.DB.Mechanical.Space space = null;
                            GalleTor.ElementUtils.ElementInfoUtils.GetFamilyAndTypeInfo(ecs.Element, ref strFamilyName, ref strTypeName, ref strTypeMark, ref space, false);
                            // The label is the type mark plus the element id; for example, type
                            // mark "D1" and id 12345 give "D1;  ID : 12345".
                            node5 = parent.Nodes.Add(strTypeMark + ";  ID : " + ecs.Element.Id.IntegerValue);
                            tag2 = new GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag(row3["UNIQUE_ID"].ToString(), row3["UNIQUE_ID"].ToString(), null);
                        }
                        else
                        {
                            // Rows with no element fall back to their UNIQUE_ID as the label.
                            node5 = parent.Nodes.Add(row3["UNIQUE_ID"].ToString());
                            tag2 = new GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag(row3["UNIQUE_ID"].ToString(), row3["UNIQUE_ID"].ToString(), null);
                        }
                        node5.Tag = tag2;
                        if (!this.bidBrowser._treeRows.ContainsKey(node5))
                        {
                            this.bidBrowser._treeRows.Add(node5, new List<DataRow>());
                        }
                        // Each related node maps to just its own row.
                        this.bidBrowser._treeRows[node5].Add(row3);
                    }
                }
            }
            // EndUpdate pairs with the BeginUpdate above and lets the tree redraw once after all
            // nodes are added.
            this.bidBrowser.treeView.EndUpdate();
            item.Expand();
            // A lone top-level group is also expanded, so the first level of real content is
            // visible.
            if (item.Nodes.Count == 1)
            {
                item.Nodes[0].Expand();
            }
            this.bidBrowser.treeView.SelectedNode = item;
            if (this.bidBrowser.SortTreeView)
            {
                this.bidBrowser._dataTable.DefaultView.Sort = "";
            }
        }

        /// <summary>
        /// Walks groupingFields in order, and for each one that is a column of _dataTable reuses or
        /// creates a child node keyed by the row's value, descending one level each time. For
        /// example, with fields ["Level","Type"], a row with Level "L1" and Type "A" gives root
        /// &gt; L1 &gt; A. A second row with Level "L1" and Type "B" reuses L1 and adds B. Fields
        /// that aren't columns are skipped, and a null row returns the parent untouched. It returns
        /// the deepest node reached.
        /// </summary>
        private TreeNode CreateNode(List<string> groupingFields, TreeNode parent, DataRow dr, bool addToTreeRows = true)
        {
            if (dr != null)
            {
                foreach (string str in groupingFields)
                {
                    TreeNode node2;
                    if (this.bidBrowser._dataTable.Columns.Contains(str))
                    {
                        object fv = dr[str];
                        node2 = null;
                        // An existing sibling is reused when its tag's FieldValue equals the row's
                        // value, so equal values share one node.
                        foreach (TreeNode node3 in parent.Nodes)
                        {
                            GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag tag = node3.Tag as GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag;
                            if ((tag != null) && fv.Equals(tag.FieldValue))
                            {
                                node2 = node3;
                                break;
                            }
                        }
                        if (node2 == null)
                        {
                            GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag tag2 = null;
                            string displayName = "";
                            Color black = Color.Black;
                            // Null or empty values show a localized "empty" caption, but the tag
                            // still keeps the raw value so later rows with that value match it.
                            if ((fv == null) || string.IsNullOrEmpty(fv.ToString()))
                            {
                                node2 = parent.Nodes.Add(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                                tag2 = new GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag(str, fv, displayName, black);
                            }
                            else if (displayName != "")
                            {
                                node2 = parent.Nodes.Add(displayName);
                                tag2 = new GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag(str, fv, displayName, black);
                            }
                            else
                            {
                                node2 = parent.Nodes.Add(fv.ToString());
                                tag2 = new GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag(str, fv, displayName, black);
                            }
                            node2.Tag = tag2;
                            node2.ForeColor = black;
                        }
                        parent = node2;
                    }
                }
                // The deepest node always gets a _treeRows entry, even when addToTreeRows is false
                // and the row itself isn't added.
                if (!this.bidBrowser._treeRows.ContainsKey(parent))
                {
                    this.bidBrowser._treeRows.Add(parent, new List<DataRow>());
                }
                if (addToTreeRows)
                {
                    this.bidBrowser._treeRows[parent].Add(dr);
                }
            }
            return parent;
        }

        /// <summary>
        /// Adds a node for the row's element under parent when the "ZALTEZAElementHid" cell holds
        /// an ElementInfoCS with an Element, tags it with the row's UNIQUE_ID and maps it to the
        /// row. Otherwise, or on any exception such as a null row, it returns parent as it stands.
        /// If the throw comes after the node is added, that untagged new node is returned.
        /// </summary>
        private TreeNode CreateInsatnceNode(TreeNode parent, DataRow dr)
        {
            try
            {
                var cs = dr["ZALTEZAElementHid"] as ElementInfoCS;
                if (cs != null && cs.Element != null)
                {
                    var strFamilyName = "";
                    var strTypeName = "";
                    var strTypeMark = "";
                    Autodesk.Revit.DB.Mechanical.Space space = null;
                    GalleTor.ElementUtils.ElementInfoUtils.GetFamilyAndTypeInfo(cs.Element, ref strFamilyName, ref strTypeName, ref strTypeMark, ref space, false);
                    parent = parent.Nodes.Add(strTypeMark + ";  ID : " + cs.Element.Id.IntegerValue);
                    parent.Tag = new GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes.TreeViewTag(dr["UNIQUE_ID"].ToString(), dr["UNIQUE_ID"].ToString(), null);
                    if (!this.bidBrowser._treeRows.ContainsKey(parent))
                    {
                        this.bidBrowser._treeRows.Add(parent, new List<DataRow>());
                    }
                    this.bidBrowser._treeRows[parent].Add(dr);
                }
            }
            catch { }
            return parent;
        }
    }
}
