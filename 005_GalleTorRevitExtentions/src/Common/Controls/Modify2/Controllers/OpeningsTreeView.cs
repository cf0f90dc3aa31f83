/*
 * Builds the opening browser's tree from its relations, data and additional-info tables.
 * UpdateTree walks each row of ElementRelations and descends from the document root through
 * grouping levels that NewMethod creates or reuses. Beneath those levels it hangs an opening node,
 * or a New Opening node for virtual rows, and then child nodes for the related rows. Nodes that
 * stand for rows are entered in the browser's _treeRows dictionary together with the DataRow
 * objects they show, which is state shared with the browser. SetImages is a separate pass, run
 * once a tree exists, that marks grouping nodes with image 1.
 */
using System.Collections.Generic;
using System;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using GalleTor.Revit.Extentions.Utilities;
using System.Windows;
using GalleTor.Revit.Extentions.Common.Openings;
using Ac.Mui;
using Ac.Products;
using System.Windows.Forms;
using System.Data;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes;
using GalleTor.ElementUtils;
using Autodesk.Revit.DB.Mechanical;
using System.Drawing;
using GalleTor.ElementExtentions;
namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    public class OpeningsTreeView : OpeningsTreeViewInvisbleGroupingFields, ITreeViewController
    {
        public OpeningsProjectInfoPersistence _openingsPersistance;
        /// <summary>
        /// Browser whose tree, tables and _treeRows map this controller fills; it must be set
        /// before UpdateTree or NewMethod run, because both dereference it without a null check.
        /// </summary>
        public BidBrowserModify2 bidBrowser;

        /// <summary>
        /// Rebuilds the whole tree from scratch on each call. groupFields gives the grouping levels
        /// in order, outermost first, and a null list builds a tree with no grouping levels.
        /// </summary>
        public void UpdateTree(List<string> groupFields)
        {
            // Works on a copy so the removals below do not change the caller's list.
            List<string> groupingFields = new List<string>();
            if (groupFields != null)
            {
                groupingFields.AddRange(groupFields);
            }

            // These two fields never become tree levels; Remove drops only the first occurrence
            // and does nothing when the name is absent.
            groupingFields.Remove(GlobalParametersOpenings.ChangeTypeOpeningFiledName);
            groupingFields.Remove("OpeningUID");

            bidBrowser.treeView.EndUpdate();

            // Repainting is suspended from here until the EndUpdate after the tree is built, so
            // adding many nodes does not redraw the control each time.
            bidBrowser.treeView.BeginUpdate();


            // The row map is cleared together with the nodes because its keys are TreeNode objects
            // from the old tree.
            bidBrowser._treeRows.Clear();

            bidBrowser.treeView.Nodes.Clear();

            TreeNode root = null;

            // The root caption falls back to a localized document caption when there is no active
            // document, no project information or an empty project name.
            if (bidBrowser._uidoc != null && bidBrowser._uidoc.Document != null && bidBrowser._uidoc.Document.ProjectInformation != null
                && !string.IsNullOrEmpty(bidBrowser._uidoc.Document.ProjectInformation.Name))
            {
                root = bidBrowser.treeView.Nodes.Add(bidBrowser._uidoc.Document.ProjectInformation.Name);
            }
            else
            {
                root = bidBrowser.treeView.Nodes.Add(Ac.Mui.Localization.GetString("globalCaptionDocument"));
            }

            TreeNode parent = root;

            // Each relation row produces one path from the root: grouping nodes, then an opening
            // or New Opening node, then the related rows as children.
            foreach (DataRow dr in bidBrowser.ElementRelations.Rows)
            {
                string elementID = dr["ElementID"].ToString();

                var dataRow = bidBrowser.GetDataRowUniqueID(bidBrowser._dataTable, elementID);


                // Reset for each row so every path starts at the root instead of below the
                // previous row's node.
                parent = root;

                var relatedRows = bidBrowser.GetRelatedRows(elementID, bidBrowser._dataTable);

                bool isVirtualRow = false;

                try
                {
                    // The cast throws when the column is missing, holds DBNull or is not a bool;
                    // the empty catch then leaves the row treated as not virtual.
                    isVirtualRow = (bool)dataRow["IS_VIRTUAL_ROW"];
                }
                catch
                {
                }

                var aditionalDataRow = bidBrowser.GetAditionalInfoDataRowUniqueID(bidBrowser.AdditionalInfo, elementID);

                if (aditionalDataRow != null)
                {
                    // When additional info exists for the element, grouping starts below the node
                    // returned here instead of directly below the root.
                    parent = bidBrowser.FindCreteChangeRow(parent, aditionalDataRow, InvisibleGroupingFields);
                }

                if (isVirtualRow)
                {
                    try
                    {
                        var aditionalInfoRow = bidBrowser.GetAditionalInfoDataRowUniqueID(bidBrowser.AdditionalInfo, elementID);

                        if (aditionalInfoRow != null)
                        {
                            OpeningInfo ad = aditionalInfoRow["OpeningInfo"] as OpeningInfo;
                        }
                    }
                    catch (Exception exc)
                    {
                    }

                    // With related rows present, grouping uses a detached copy made by CopyDataRow
                    // rather than the table's own row.
                    if (relatedRows != null && relatedRows.Count > 0)
                    {
                        var dataRow2 = CopyDataRow(dataRow);

                        parent = NewMethod(groupingFields, parent, dataRow2, isVirtualRow);
                    }
                    else
                    {
                        parent = NewMethod(groupingFields, parent, dataRow, isVirtualRow);
                    }
                    
                }
                else
                {
                    // Passing true here, as the two calls above do too, means NewMethod registers
                    // the last grouping node in _treeRows without adding this row to its list.
                    parent = NewMethod(groupingFields, parent, dataRow, true);
                }

                // Non-virtual rows get an Opening node from CreateOpeningNode; virtual rows get a
                // New Opening node whose tag carries a fresh GUID, so no two such nodes share a
                // tag value.
                if(!isVirtualRow)
                {
                    parent = CreateOpeningNode(parent, dataRow);
                }
                else
                {
                    parent = parent.Nodes.Add("New Opening");
                    
                    TreeViewTag tag = new TreeViewTag("new", Guid.NewGuid().ToString(), "New Opening");

                    DataRow newOpeningRow = bidBrowser.GetAditionalInfoDataRowUniqueID(bidBrowser.AdditionalInfo, dataRow["UNIQUE_ID"].ToString());

                        // A virtual row without an additional-info row gets no opening info.
                        tag.OpeningInf  = newOpeningRow != null ? newOpeningRow["OpeningInfo"] as OpeningInfo : null;

                    parent.Tag = tag;
                }

                // A virtual row also gets a child node under New Opening, and that child carries
                // the row itself in _treeRows.
                if (isVirtualRow)
                {
                    try
                    {
                        string familyName = "";
                        string typeName = "";

                        try
                        {
                            var id2 = dataRow["ZALTEZAElementHid"] as ElementInfoCS;

                            if (id2 != null && id2.Element != null)
                            {
                                string categoryUniqueID = "";
                                Space space = null;
                                ElementInfoUtils.GetFamilyAndTypeInfo(
                                                                      id2.Element,
                                                                      ref familyName,
                                                                      ref typeName,
                                                                      ref categoryUniqueID,
                                                                      ref space,
                                                                      false);
                            }
                        }
                        catch (Exception exc)
                        {

                        }

                        // The default caption stays when the lookup failed or both names are
                        // blank. Otherwise family and type are joined by a colon: family A and
                        // type B give "A: B", and a blank family gives ": B".
                        string openingName = "Opening from xml";

                        if (!string.IsNullOrWhiteSpace(familyName) || !string.IsNullOrWhiteSpace(typeName))
                        {
                            openingName = string.Format("" + "{0}" + ": " + "{1}", familyName, typeName);
                        }

                        TreeNode instance = parent.Nodes.Add(openingName);

                        if (!bidBrowser._treeRows.ContainsKey(instance))
                        {
                            bidBrowser._treeRows.Add(instance, new List<DataRow>());
                        }

                        bidBrowser._treeRows[instance].Add(dataRow);
                    }
                    catch (Exception exc)
                    {

                    }

                }
                // Related rows become children of whatever node this row ended on, each labelled
                // with its type name or, without element info, with its UNIQUE_ID.
                if (relatedRows != null && relatedRows.Count > 0)
                {
                    foreach (var dr2 in relatedRows)
                    {
                        var dr3 = dr2;

                        TreeNode instance = null;

                        
                        TreeViewTag subTag = null;

                        ElementInfoCS elementID_ZALTEZAElementLib = dr3["ZALTEZAElementHid"] as ElementInfoCS;
                        if (elementID_ZALTEZAElementLib != null)
                        {
                            string familyName = "";
                            string categoryName = "";
                            string typeName = "";

                            Space space = null;
                            ElementInfoUtils.GetFamilyAndTypeInfo(
                                                                  elementID_ZALTEZAElementLib.Element,
                                                                  ref categoryName,
                                                                  ref familyName,
                                                                  ref typeName,
                                                                  ref space,
                                                                  false);

                            // The label is the value written to the third ref argument, typeName.
                            instance = parent.Nodes.Add(typeName);

                            subTag = new TreeViewTag("ahaaa", dr3["UNIQUE_ID"].ToString(), null);
                        }
                        else
                        {
                            instance = parent.Nodes.Add(dr3["UNIQUE_ID"].ToString());

                            subTag = new TreeViewTag("ahaaa", dr3["UNIQUE_ID"].ToString(), null);
                        }

                        instance.Tag = subTag;

                        // The map key is the node object itself, so each new node gets its own
                        // list holding just this related row.
                        if (!bidBrowser._treeRows.ContainsKey(instance))
                        {
                            bidBrowser._treeRows.Add(instance, new List<DataRow>());
                        }
                        bidBrowser._treeRows[instance].Add(dr3);
                    }
                }
            }

            // The root is expanded, and when it has a single child that child is expanded too, so
            // one grouping value does not leave the tree collapsed below the root.
            root.Expand();
            if (root.Nodes.Count == 1)
            {
                root.Nodes[0].Expand();
            }
            bidBrowser.treeView.SelectedNode = root;


            // Ends the update started above; the control repaints once with the finished tree.
            bidBrowser.treeView.EndUpdate();

            if (bidBrowser.SortTreeView)
            {
                // An empty Sort string clears the sort order of the data table's default view.
                bidBrowser._dataTable.DefaultView.Sort = "";
            }


            // AcceptChanges commits pending edits, additions and deletions in both tables, so
            // their rows read as unchanged afterwards.
            bidBrowser.AdditionalInfo.AcceptChanges();
            bidBrowser.ElementRelations.AcceptChanges();

            // The refreshes run after EndUpdate so the redraw shows the rebuilt tree, and then the
            // grid selection moves to its first cell.
            bidBrowser.Refresh();
            bidBrowser.treeView.Refresh();
            bidBrowser.SelectFirstCellOfGrid();
        }

        /// <summary>
        /// Returns a new row with the same schema and values as drOrg. NewRow does not add the row
        /// to the table, so the copy stays detached and the table's row count is unchanged.
        /// </summary>
        private DataRow CopyDataRow(DataRow drOrg)
        {
            DataRow dr = drOrg.Table.NewRow();
            dr.ItemArray = drOrg.ItemArray;
            return dr;
        }

        /// <summary>
        /// Descends from parent by one level per grouping field, reusing a child whose tag value
        /// equals the row's value in that field or creating one, and returns the deepest node
        /// reached. For example, fields Level and Type with a first row L1, T1 create L1 and T1
        /// beneath it; a second row L1, T2 reuses L1 and adds T2. A null row returns parent
        /// unchanged, and fields missing from the data table are skipped without adding a level.
        /// </summary>
        private TreeNode NewMethod(List<string> groupingFields, TreeNode parent, DataRow dr, bool isVirtualRow = false)
        {
            if (dr != null)
            {
                foreach (string fieldName in groupingFields)
                {
                    if (bidBrowser._dataTable.Columns.Contains(fieldName))
                    {
                        var value = dr[fieldName];

                        TreeNode foundNode = null;
                        foreach (TreeNode firstLevelNode in parent.Nodes)
                        {
                            var tag = firstLevelNode.Tag as TreeViewTag;

                            if (tag != null)
                            {
                                // Matching calls the cell value's Equals on the tag's FieldValue,
                                // so a boxed value of another type, such as an int against a long,
                                // does not match and gets a new node.
                                if (value.Equals(tag.FieldValue))
                                {
                                    string displayValue = "";

                                    // For change-type values, the caption on the reused node's tag
                                    // is refreshed from ElementChangeTypeUtils.GetName.
                                    if (dr[fieldName] is ElementChangeType)
                                    {
                                        displayValue = ElementChangeTypeUtils.GetName((ElementChangeType)dr[fieldName]);

                                        tag.Caption = displayValue;

                                        firstLevelNode.Tag = tag;
                                    }

                                    foundNode = firstLevelNode;

                                    break;
                                }
                            }
                        }
                        if (foundNode == null)
                        {
                            TreeViewTag foundNodeTag = null;
                            string nodeText = "";
                            Color fontColor = Color.Black;

                            // Only ElementChangeType values set a caption and colour here; all
                            // other values keep the empty caption and black.
                            try
                            {
                                if (dr[fieldName] is ElementChangeType)
                                {
                                    var cit = (ElementChangeType)dr[fieldName];

                                    nodeText = ElementChangeTypeUtils.GetName(cit);
                                    fontColor = ElementChangeTypeUtils.GetColor(cit);
                                }
                            }
                            catch
                            {
                            }

                            // A DataRow cell holds DBNull rather than null for missing data, and
                            // DBNull's ToString is empty, so such cells land in the empty-value
                            // node.
                            if (value == null || string.IsNullOrEmpty(value.ToString()))
                            {
                                foundNode = parent.Nodes.Add(TranslationUtilities
                                                            .GetMessageText("globalCaptionEmptyPlus"));

                                foundNodeTag = new TreeViewTag(fieldName, value, nodeText, fontColor);
                            }
                            else
                            {
                                // A change-type caption takes precedence. Otherwise visible fields
                                // show the value's text, and invisible grouping fields get a label
                                // chosen below.
                                if (nodeText != "")
                                {
                                    foundNode = parent.Nodes.Add(nodeText);
                                    foundNodeTag = new TreeViewTag(fieldName, value, nodeText, fontColor);
                                }
                                else
                                {
                                    if (!InvisibleGroupingFields.Contains(fieldName))
                                    {
                                        foundNode = parent.Nodes.Add(value.ToString());
                                        foundNodeTag = new TreeViewTag(fieldName, value, nodeText, fontColor);
                                    }
                                    else
                                    {
                                        string ifcExportAs = string.Empty;
                                        string typeName = string.Empty;
                                        string categoryUniqueID = string.Empty;
                                        Space space = null;
                                        ElementChangeType elementChangeType = ElementChangeType.None;
                                        bool isVoElementChangeType = false;

                                        // The unboxing cast succeeds only when the cell holds an
                                        // ElementChangeType; otherwise isVoElementChangeType stays
                                        // false and the element branch runs.
                                        try
                                        {
                                            elementChangeType = (ElementChangeType)dr[fieldName];

                                            isVoElementChangeType = true;
                                        }
                                        catch (Exception exc)
                                        {

                                        }

                                        if (isVoElementChangeType)
                                        {
                                            ElementChangeType ElementChangeType = elementChangeType;
                                            switch (ElementChangeType)
                                            {

                                                case ElementChangeType.New:
                                                    {
                                                        // The tag value is a fresh GUID rather than the
                                                        // change type, so later rows with the same value do
                                                        // not match it in the loop above and each gets its
                                                        // own New Opening node.
                                                        foundNode = parent.Nodes.Add("New Opening");
                                                        foundNodeTag = new TreeViewTag(fieldName, Guid.NewGuid().ToString(),
                                                                                      "New Opening", fontColor);
                                                        break;
                                                    }
                                                case ElementChangeType.OrdinaryFloor:
                                                case ElementChangeType.OrdinaryRoof:
                                                case ElementChangeType.OrdinaryWall:
                                                    {
                                                        break;
                                                    }
                                            }
                                        }
                                        else
                                        {
                                            // Without a change type, the node is labelled with the
                                            // value returned in the third ref argument of
                                            // GetFamilyAndTypeInfo, or with New Window Opening
                                            // when the row has no element info.
                                            var id2 = dr["ZALTEZAElementHid"] as ElementInfoCS;

                                            if (id2 != null)
                                            {
                                                ElementInfoUtils.GetFamilyAndTypeInfo(
                                                                                      id2.Element,
                                                                                      ref ifcExportAs,
                                                                                      ref typeName,
                                                                                      ref categoryUniqueID,
                                                                                      ref space,
                                                                                      false);

                                                foundNode = parent.Nodes.Add(categoryUniqueID);

                                                foundNodeTag = new TreeViewTag(fieldName, value, nodeText, fontColor);
                                            }
                                            else
                                            {
                                                foundNode = parent.Nodes.Add("New Window Opening");

                                                foundNodeTag = new TreeViewTag(fieldName, value, nodeText, fontColor);
                                            }
                                        }
                                    }
                                }
                            }

                            // Tag and colour are set on the created node so that later rows can
                            // find it by tag value in the loop above.
                            foundNode.Tag = foundNodeTag;
                            foundNode.ForeColor = fontColor;
                        }
                        parent = foundNode;
                    }
                }

                // The deepest node gets an entry in _treeRows even when its list stays empty, and
                // the row is added to it only for non-virtual calls.
                if (!bidBrowser._treeRows.ContainsKey(parent))
                {
                    bidBrowser._treeRows.Add(parent, new List<DataRow>());
                }
                if (!isVirtualRow)
                {
                    bidBrowser._treeRows[parent].Add(dr);
                }
            }
            return parent;
        }

        private TreeNode CreateInsatnceNode(TreeNode parent, DataRow dr)
        {
            try
            {
                ElementInfoCS elementID_ZALTEZAElementLib = dr["ZALTEZAElementHid"] as ElementInfoCS;

                if ((elementID_ZALTEZAElementLib != null) && (elementID_ZALTEZAElementLib.Element != null))
                {
                    string familyName = "";
                    string categoryName = "";
                    string typeName = "";

                    Space space = null;
                    ElementInfoUtils.GetFamilyAndTypeInfo(
                        elementID_ZALTEZAElementLib.Element,
                                                          ref categoryName,
                                                          ref familyName,
                                                          ref typeName,
                                                          ref space,
                                                          false);

                    parent = parent.Nodes.Add(typeName);

                    parent.Tag = new TreeViewTag("ahaaa", dr["UNIQUE_ID"], null);

                    if (!bidBrowser._treeRows.ContainsKey(parent))
                    {
                        bidBrowser._treeRows.Add(parent, new List<DataRow>());
                    }

                    bidBrowser._treeRows[parent].Add(dr);
                }
            }
            catch
            {
            }

            return parent;
        }
        /// <summary>
        /// Adds an Opening node, tagged with the row's UNIQUE_ID, for rows with element info, and
        /// below it a node labelled with the type name that carries the row in _treeRows. It
        /// returns the Opening node, so related rows attach beside the type node. Rows without
        /// element info return parent unchanged, and an exception after the Opening node is added
        /// still returns that node.
        /// </summary>
        private TreeNode CreateOpeningNode(TreeNode parent, DataRow dr)
        {
            try
            {
                ElementInfoCS elementID_ZALTEZAElementLib = dr["ZALTEZAElementHid"] as ElementInfoCS;

                if ((elementID_ZALTEZAElementLib != null) && (elementID_ZALTEZAElementLib.Element != null))
                {
                    parent = parent.Nodes.Add("Opening");

                    parent.Tag = new TreeViewTag("ahaaa", dr["UNIQUE_ID"], null);

                    try
                    {
                        elementID_ZALTEZAElementLib = dr["ZALTEZAElementHid"] as ElementInfoCS;

                        if ((elementID_ZALTEZAElementLib != null) && (elementID_ZALTEZAElementLib.Element != null))
                        {
                            string familyName = "";
                            string categoryName = "";
                            string typeName = "";

                            Space space = null;
                            ElementInfoUtils.GetFamilyAndTypeInfo(
                                                                  elementID_ZALTEZAElementLib.Element,
                                                                  ref categoryName,
                                                                  ref familyName,
                                                                  ref typeName,
                                                                  ref space,
                                                                  false);

                            var  instance = parent.Nodes.Add(typeName);

                            instance.Tag = new TreeViewTag("ahaaa", dr["UNIQUE_ID"], null);

                            if (!bidBrowser._treeRows.ContainsKey(instance))
                            {
                                bidBrowser._treeRows.Add(instance, new List<DataRow>());
                            }

                            bidBrowser._treeRows[instance].Add(dr);
                        }
                    }
                    catch (Exception exc)
                    {
                    }
                }
            }
            catch
            {
            }

            return parent;
        }

        /// <summary>
        /// Post-order pass over the subtree: children are visited before their parent. Any node
        /// whose tag field name is in groupFields gets image 1 for both normal and selected states,
        /// while other nodes keep their current images.
        /// </summary>
        public void SetImages(TreeNode rootNode, List<string> groupFields)
        {
            foreach (TreeNode node in rootNode.Nodes)
            {
                SetImages(node, groupFields);
            }
            if (rootNode.Tag != null && rootNode.Tag is TreeViewTag)
            {
                var tag = rootNode.Tag as TreeViewTag;
                if (groupFields.Contains(tag.FieldName))
                {
                    rootNode.ImageIndex = 1;
                    rootNode.SelectedImageIndex = 1;
                }
            }
        }
    }
}
