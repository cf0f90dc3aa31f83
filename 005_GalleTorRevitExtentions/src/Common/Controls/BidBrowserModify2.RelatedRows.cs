/*
 * Maintains two DataTables for the browser tree: ElementRelations, which pairs an ElementID with a
 * JoinsToElementID, and AdditionalInfo, which holds rows keyed by UNIQUE_ID. The Add and Delete
 * helpers and RemoveRowsFromRelatedElement write these tables, while the GetRelatedRows lookups
 * follow a relation from either end and return the matching rows of a table the caller passes in.
 * InitIntersection stores the Revit application, the documents, the element dictionaries and the
 * filter, then picks a tree view controller and calls UpdateTree; it also assigns the _uiApp that
 * the spatial-element lookups read. The FindCreate methods either reuse a child node whose tag
 * holds the row's change value or add a new styled node, and return that node to be used as the
 * next parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Data;
using GalleTor.Revit.Extentions.Common.Controls.Modify2;
using GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes;
using GalleTor.Revit.Extentions.CutOpening;
using GalleTor.Revit.Extentions.Common.Openings;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;
using TreeNode = System.Windows.Forms.TreeNode;
using GalleTor.Revit.Extentions.Common.InterferenceCheck.WithTable;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using GalleTor.Revit.Extentions.Utilities;
namespace GalleTor.Revit.Extentions.Common.Controls
{
    public partial class BidBrowserModify2 : UserControl
    {
		/// <summary>
		/// Removes at most one relation row, the single row the lookup helper returns for uid; any
		/// other rows for the same id stay, and an unknown id does nothing.
		/// </summary>
		internal void RELATED_ELEMENT_DeleteByID(string uid)
		{
			DataRow dr = GetAditionalInfoDataRowUniqueID(ElementRelations, uid);
			if (dr != null)
			{
				ElementRelations.Rows.Remove(dr);
			}
		}

		/// <summary>
		/// Same as the relation delete but on AdditionalInfo: at most one row goes, and a missing
		/// id is ignored without error.
		/// </summary>
		public void ADDITIONAL_INFO_DeleteByID(string uid)
		{
			DataRow dr = GetAditionalInfoDataRowUniqueID( AdditionalInfo, uid);
			if (dr != null)
			{
				AdditionalInfo.Rows.Remove(dr);
			}
		}

		/// <summary>
		/// Appends one relation from uid1 to uid2 without checking for an existing pair, so calling
		/// it twice stores the pair twice and the lookups below return the target twice.
		/// </summary>
		internal void RELATED_ELEMENT_Add( string uid1, string uid2)
		{
			DataRow dr = ElementRelations.NewRow();
			dr["ElementID"] = uid1;
			dr["JoinsToElementID"] = uid2;
			ElementRelations.Rows.Add(dr);
			// AcceptChanges commits every pending change in ElementRelations, not only this row,
			// so all its rows end in the Unchanged state.
			ElementRelations.AcceptChanges();
		}

		/// <summary>
		/// Creates the AdditionalInfo row for an opening, using uid for both UNIQUE_ID and
		/// ElementID, marking it unchanged (ElementChangeType.None) and non-virtual.
		/// </summary>
		internal void ADDITIONAL_INFO_Add(string uid, OpeningInfo openingInfo)
		{
			DataRow dr = AdditionalInfo.NewRow();
			dr["UNIQUE_ID"] = uid;
			dr["OpeningInfo"] = openingInfo;
			dr["ElementID"] = uid;
			dr[GlobalParametersOpenings.ChangeTypeOpeningFiledName] = ElementChangeType.None;
			dr["IS_VIRTUAL_ROW"] = false;
			AdditionalInfo.Rows.Add(dr);
			// As with relations, AcceptChanges commits all pending edits in AdditionalInfo, so the
			// new row does not show as Added afterwards.
			AdditionalInfo.AcceptChanges();
		}

        #region new code
        /// <summary>
        /// Groups a row under parent by its change-type field and returns the child node to nest
        /// further levels under; a null row returns parent unchanged. An existing child is reused
        /// when its tag's FieldValue equals the row's value, so rows with the same change type
        /// share one node.
        /// </summary>
        public TreeNode FindCreteChangeRow(TreeNode parent, DataRow dr, List<string> InvisibleGroupingFields)
        {
            if (dr != null)
            {
                string fieldName = GlobalParametersOpenings.ChangeTypeOpeningFiledName;
                object fieldValue =  dr[fieldName];
                TreeNode finded = null;
                foreach (TreeNode node in parent.Nodes)
                {
                    TreeViewTag tag = node.Tag as TreeViewTag;
                    // Equals is called on the row's value, so the match depends on both sides
                    // holding the same boxed type; an enum in the row never equals a string
                    // FieldValue.
                    if (tag != null && fieldValue.Equals(tag.FieldValue))
                    {
                        string toolTipText = "";
                        // For a reused node, only the tag caption is refreshed from the current
                        // change type; the node text and style set at creation stay as they were.
                        if (dr[fieldName] is ElementChangeType)
                        {
                            toolTipText = ElementChangeTypeUtils.GetName((ElementChangeType)dr[fieldName]);
                            tag.Caption = toolTipText;
                            node.Tag = tag;
                        }
                        finded = node;
                        break;
                    }
                }

                if (finded == null)
                {

                    TreeViewTag new_tag = null;
                    string Message = "";
                        TreeViewNodeStyle style = new TreeViewNodeStyle();
                        // The cast fails when the cell does not hold an ElementChangeType, for
                        // example DBNull. In that case the exception is swallowed, Message stays
                        // empty and the default style is kept, which sends the row to the fallback
                        // branches below.
                        try
                        {
                            ElementChangeType currentChangeType = (ElementChangeType)dr[fieldName];
                            Message = ElementChangeTypeUtils.GetName(currentChangeType);
                            style = ElementChangeTypeUtils.GetTreeViewNodeStyle(currentChangeType);
                        }
                        catch
                        {
                        }
                        // Label precedence for a new node: the translated empty caption when the
                        // value prints as empty, then the change-type name, then the raw value
                        // when the field is not hidden from grouping, and only then the special
                        // cases.
                        if (fieldValue == null || string.IsNullOrEmpty(fieldValue.ToString()))
                        {
                            finded = parent.Nodes.Add(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                            new_tag = new TreeViewTag(fieldName, fieldValue, Message, style);
                        }
                        else if (!(Message == ""))
                        {
                            finded = parent.Nodes.Add(Message);
                            new_tag = new TreeViewTag(fieldName, fieldValue, Message, style);
                        }
                        else if (!InvisibleGroupingFields.Contains(fieldName))
                        {
                            finded = parent.Nodes.Add(fieldValue.ToString());
                            new_tag = new TreeViewTag(fieldName, fieldValue, Message, style);
                        }
                        else
                        {
                            
                            // Reached only when Message is empty and the field is listed in
                            // InvisibleGroupingFields.
                            string currentfamilyName = string.Empty;
                            string currentTypeName = string.Empty;
                            string currentTypeAndFamilyName = string.Empty;
                            Space currentspace = null;


                            ElementChangeType currentChangeType = ElementChangeType.None;
                            bool isok = false;
                            try
                            {
                                // Repeats the earlier cast. Since it reads the same cell, it can
                                // succeed here only if the first cast also succeeded and GetName
                                // returned an empty name, so isok separates "cast worked but
                                // nameless" from "not an ElementChangeType".
                                currentChangeType = (ElementChangeType)dr[fieldName];
                                isok = true;
                            }
                            catch
                            {

                            }
                            if (isok)
                            {
                                switch (currentChangeType)
                                {
                                    case ElementChangeType.DeleteElement:
                                        break;
                                    case ElementChangeType.UpdateElement:
                                        break;
                                    case ElementChangeType.CreateElement:
                                        finded = parent.Nodes.Add("New Opening");
                                        // A fresh Guid string becomes the tag's FieldValue, so a
                                        // later row carrying the CreateElement enum value never
                                        // equals it and gets its own "New Opening" node instead of
                                        // sharing this one.
                                        new_tag = new TreeViewTag(fieldName, Guid.NewGuid().ToString(), "New Opening", style);
                                        break;
                                    case ElementChangeType.NoChangeElement:
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                // When the cell is not a change type, the label comes from the
                                // element stored in the ZALTEZAElementHid column. For example, a
                                // row whose element has type and family text "T" and integer id 42
                                // gets a node titled "T;  ID : 42".
                                ElementInfoCS ele = dr["ZALTEZAElementHid"] as ElementInfoCS;
                                if (ele != null)
                                {
                                    ElementInfoUtils.GetFamilyAndTypeInfo(ele.Element, ref currentfamilyName, ref currentTypeName, ref currentTypeAndFamilyName, ref currentspace);
                                    finded = parent.Nodes.Add(currentTypeAndFamilyName + ";  ID : " + ele.Element.Id.IntegerValue.ToString());
                                    new_tag = new TreeViewTag(fieldName, fieldValue, Message, style);
                                }
                                else
                                {
                                    finded = parent.Nodes.Add("New Window Opening");
                                    new_tag = new TreeViewTag(fieldName, fieldValue, Message, style);
                                }
                            }
                        }


                        // The tag and its style are attached only after a branch has chosen the
                        // node, so every path above that creates a node must also set new_tag.
                        finded.Tag = new_tag;
                        if (new_tag != null)
                            new_tag.ApplyStyleToNode(finded);
                    
                }
                // The found or created node becomes the returned parent, letting callers chain one
                // call per grouping level.
                parent = finded;
            }
            return parent;
        }

        /// <summary>
        /// Damper variant of the change-row grouping. It returns parent unchanged when the row is
        /// null or has no DamperInfoWithChanges object. Its node title, customTitle, comes from the
        /// damper's whole list of change types rather than from the single change field.
        /// </summary>
        public TreeNode FindCreateChangeRowDamper(TreeNode parent, DataRow dr, List<string> InvisibleGroupingFields)
        {
            if (dr != null)
            {
                DamperInfoWithChanges diwc = dr[GlobalParametersOpenings.ColumnName_DamperInfoWithChanges] as DamperInfoWithChanges;
                if (diwc != null)
                {
                    string customTitle = ElementChangeTypeUtils.GetNameForDamper(diwc.ElementChangeTypeList);
                    string fieldName = GlobalParametersOpenings.ChangeTypeOpeningFiledName;
                    object fieldValue = dr[fieldName];
                    TreeNode finded = null;
                    foreach (TreeNode node in parent.Nodes)
                    {
                        TreeViewTag tag = node.Tag as TreeViewTag;
                        // Matching also requires tag.NodeName to equal customTitle, so two dampers
                        // with the same change field but different change lists land under
                        // separate nodes.
                        if (tag != null && fieldValue.Equals(tag.FieldValue) && tag.NodeName == customTitle)
                        {
                            string toolTipText = "";
                            if (dr[GlobalParametersOpenings.ChangeTypeOpeningFiledName] is ElementChangeType)
                            {
                                // On reuse, the caption is renamed from the single change type
                                // while NodeName keeps the list-based title that the match relied
                                // on.
                                toolTipText = ElementChangeTypeUtils.GetNameForDamper((ElementChangeType)dr[GlobalParametersOpenings.ChangeTypeOpeningFiledName]);
                                tag.Caption = toolTipText;
                                tag.NodeName = customTitle;
                                node.Tag = tag;
                            }
                            finded = node;
                            break;
                        }
                    }


                    if (finded == null)
                    {

                        TreeViewTag new_tag = null;
                        string Message = string.Empty;
                        string NodeName = string.Empty;
                        TreeViewNodeStyle style = new TreeViewNodeStyle();
                        try
                        {
                            // On a successful cast the node text becomes the list-based title,
                            // while the tag caption uses the single-type name; on failure both
                            // stay empty and the default style is kept.
                            ElementChangeType currentChangeType = (ElementChangeType)dr[GlobalParametersOpenings.ChangeTypeOpeningFiledName];
                            Message = customTitle;
                            NodeName = ElementChangeTypeUtils.GetNameForDamper(currentChangeType);
                            style = ElementChangeTypeUtils.GetTreeViewNodeStyle(currentChangeType);
                        }
                        catch
                        {
                        }
                        if (fieldValue == null || string.IsNullOrEmpty(fieldValue.ToString()))
                        {
                            // Every branch stores customTitle in NodeName, because the reuse check
                            // above compares against it; a node without it would never be matched
                            // again.
                            finded = parent.Nodes.Add(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                            new_tag = new TreeViewTag(fieldName, fieldValue, Message, style);
                            new_tag.NodeName = customTitle;
                        }
                        else if (!(Message == ""))
                        {
                            finded = parent.Nodes.Add(Message);
                            // Here the caption passed to the tag is the single-type NodeName,
                            // whereas the node text shown is the list-based Message.
                            new_tag = new TreeViewTag(fieldName, fieldValue, NodeName, style);
                            new_tag.NodeName = customTitle;
                        }
                        else
                        {
                            // Reached when the cast failed or the list title was empty; the raw
                            // field value then becomes the node text.
                            finded = parent.Nodes.Add(fieldValue.ToString());
                            new_tag = new TreeViewTag(fieldName, fieldValue, Message, style);
                            new_tag.NodeName = customTitle;
                        }
                        finded.Tag = new_tag;
                        if (new_tag != null)
                            new_tag.ApplyStyleToNode(finded);
                    }

                    parent = finded;
                }
            }
            return parent;
        }

        /// <summary>
        /// Alternative damper grouping that matches only on the change field, like the opening
        /// version, so all dampers with the same change value share one node whatever their change
        /// lists.
        /// </summary>
        public TreeNode FindCreateChangeRowDamper1(TreeNode parent, DataRow dr, List<string> InvisibleGroupingFields)
        {
            if (dr != null)
            {
                DamperInfoWithChanges diwc = dr[GlobalParametersOpenings.ColumnName_DamperInfoWithChanges] as DamperInfoWithChanges;
                if (diwc != null)
                {
                    string fieldName = GlobalParametersOpenings.ChangeTypeOpeningFiledName;
                    object fieldValue = dr[fieldName];
                    TreeNode finded = null;
                    foreach (TreeNode node in parent.Nodes)
                    {
                        TreeViewTag tag = node.Tag as TreeViewTag;
                        if (tag != null && fieldValue.Equals(tag.FieldValue))
                        {
                            string toolTipText = "";
                            if (dr[GlobalParametersOpenings.ChangeTypeOpeningFiledName] is ElementChangeType)
                            {
                                toolTipText = ElementChangeTypeUtils.GetNameForDamper((ElementChangeType)dr[GlobalParametersOpenings.ChangeTypeOpeningFiledName]);
                                tag.Caption = toolTipText;
                                node.Tag = tag;
                            }
                            finded = node;
                            break;
                        }
                    }


                    if (finded == null)
                    {

                        TreeViewTag new_tag = null;
                        string Message = string.Empty;
                        string NodeName = string.Empty;
                        TreeViewNodeStyle style = new TreeViewNodeStyle();
                        try
                        {
                            ElementChangeType currentChangeType = (ElementChangeType)dr[GlobalParametersOpenings.ChangeTypeOpeningFiledName];
                            // When the damper reports changes, the node text is the name built
                            // from its change list and the tag caption is the single-type name;
                            // otherwise both come from the single change type.
                            if (diwc.ChangesExist())
                            {
                                Message = ElementChangeTypeUtils.GetNameForDamper(diwc.ElementChangeTypeList);
                                NodeName = ElementChangeTypeUtils.GetNameForDamper(currentChangeType);
                            }
                            else
                            { 
                                Message = ElementChangeTypeUtils.GetNameForDamper(currentChangeType);
                            }
                            style = ElementChangeTypeUtils.GetTreeViewNodeStyle(currentChangeType);
                        }
                        catch
                        {
                        }
                        if (fieldValue == null || string.IsNullOrEmpty(fieldValue.ToString()))
                        {
                            finded = parent.Nodes.Add(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                            new_tag = new TreeViewTag(GlobalParametersOpenings.ChangeTypeOpeningFiledName, fieldValue, Message, style);
                        }
                        else if (!(Message == ""))
                        {
                            finded = parent.Nodes.Add(Message);
                            // The tag caption prefers the single-type name and falls back to the
                            // node text when no change list was used.
                            if(!string.IsNullOrWhiteSpace(NodeName))
                                new_tag = new TreeViewTag(GlobalParametersOpenings.ChangeTypeOpeningFiledName, fieldValue, NodeName, style);
                            else
                                new_tag = new TreeViewTag(GlobalParametersOpenings.ChangeTypeOpeningFiledName, fieldValue, Message, style);
                        }
                        else if (!InvisibleGroupingFields.Contains(GlobalParametersOpenings.ChangeTypeOpeningFiledName))
                        {
                            finded = parent.Nodes.Add(fieldValue.ToString());
                            new_tag = new TreeViewTag(GlobalParametersOpenings.ChangeTypeOpeningFiledName, fieldValue, Message, style);
                        }
                        else
                        {

                            string currentfamilyName = string.Empty;
                            string currentTypeName = string.Empty;
                            string currentTypeAndFamilyName = string.Empty;
                            Space currentspace = null;


                            // Same fallback logic as the opening version: isok is true only when
                            // the cast works but gave an empty name, and CreateElement then gets a
                            // node keyed by a new Guid so it is never shared.
                            ElementChangeType currentChangeType = ElementChangeType.None;
                            bool isok = false;
                            try
                            {
                                currentChangeType = (ElementChangeType)dr[GlobalParametersOpenings.ChangeTypeOpeningFiledName];
                                isok = true;
                            }
                            catch
                            {

                            }
                            if (isok)
                            {
                                switch (currentChangeType)
                                {
                                    case ElementChangeType.DeleteElement:
                                        break;
                                    case ElementChangeType.UpdateElement:
                                        break;
                                    case ElementChangeType.CreateElement:
                                        finded = parent.Nodes.Add("New Damper");
                                        new_tag = new TreeViewTag(GlobalParametersOpenings.ChangeTypeOpeningFiledName, Guid.NewGuid().ToString(), "New Damper", style);
                                        break;
                                    case ElementChangeType.NoChangeElement:
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                // If the cell is not a change type, the label is built from the
                                // stored element's type and family text plus its integer id, and
                                // otherwise a fixed caption is used.
                                ElementInfoCS ele = dr["ZALTEZAElementHid"] as ElementInfoCS;
                                if (ele != null)
                                {
                                    ElementInfoUtils.GetFamilyAndTypeInfo(ele.Element, ref currentfamilyName, ref currentTypeName, ref currentTypeAndFamilyName, ref currentspace);
                                    finded = parent.Nodes.Add(currentTypeAndFamilyName + ";  ID : " + ele.Element.Id.IntegerValue.ToString());
                                    new_tag = new TreeViewTag(GlobalParametersOpenings.ChangeTypeOpeningFiledName, fieldValue, Message, style);
                                }
                                else
                                {
                                    finded = parent.Nodes.Add("New Window Opening");
                                    new_tag = new TreeViewTag(GlobalParametersOpenings.ChangeTypeOpeningFiledName, fieldValue, Message, style);
                                }
                            }
                        }


                        finded.Tag = new_tag;
                        if (new_tag != null)
                            new_tag.ApplyStyleToNode(finded);
                    }
                    // Returns the node so the caller can add the next grouping level under it;
                    // when diwc was null, parent comes back untouched.
                    parent = finded;
                }
            }
            return parent;
        }
        #endregion

        /// <summary>
        /// Prepares the control for an interference run. It stores the inputs in fields, fills the
        /// lookup of main elements by integer id, reads the grouping fields from the controller's
        /// filter, enables the toolbar buttons and the grid menu, and chooses the tree view
        /// controller before UpdateTree rebuilds the tree.
        /// </summary>
        public void InitIntersection(UIApplication uiApp, DataTable dataTable,
                                     List<string> visibleColumns,
                                     BidBrowserControler controler,
                                     Autodesk.Revit.DB.Document currentDocument,
                                     List<GalleTor.ElementExtentions.DocumentInfo> SelectedLinkedDocumentInformationData,
                                     Dictionary<Element, List<Element>> elementsDictionary,
                                     Dictionary<int, int> elementSpaceDictionary,
                                     GalleTor.Revit.Extentions.Common.InterferenceCheck.WithTable.I_InterferenceRun InterferenceRunManager,
                                     ITreeViewController treeViewController = null)
        {
            this.SelectedLinkedDocumentInformationData = SelectedLinkedDocumentInformationData;
            _visibleColumns = visibleColumns;
            _dataTable = dataTable;
            _uiApp = uiApp;
            _controler = controler;
            ElementsDictionary = elementsDictionary;
            this.elementSpaceDictionary = elementSpaceDictionary;
            InterferenceRunManagerTable = InterferenceRunManager;


            // mainInterferenceCheckElements is only created when null, so repeated calls add to
            // the entries from earlier runs; a key already present keeps its first element.
            if (ElementsDictionary != null && ElementsDictionary.Count > 0)
            {
                if (mainInterferenceCheckElements == null)
                {
                    mainInterferenceCheckElements = new Dictionary<int, Element>();
                }
                foreach (KeyValuePair<Element, List<Element>> item in ElementsDictionary)
                {
                    // A failure on one key is swallowed so the remaining dictionary entries are
                    // still registered.
                    try
                    {
                        if (item.Key.Id != null && !mainInterferenceCheckElements.ContainsKey(item.Key.Id.IntegerValue))
                        {
                            mainInterferenceCheckElements.Add(item.Key.Id.IntegerValue, item.Key);
                        }
                    }
                    catch
                    {

                    }
                }
            }

            // The working document is always the active UI document, whatever currentDocument was
            // passed in.
            _document = _uiApp.ActiveUIDocument.Document;
            _uidoc = new UIDocument(_document);
            // The filter supplies the group fields that UpdateTree groups by; GetFilter must run
            // before _groupFields is read.
            _controler.GetFilter(out _filter, out _filterSelected);
            _groupFields = _filter.DeserializeSelected().Fields;

            buttonConfigureGrouping.Enabled = true;
            buttonExport2Excel.Enabled = true;
            buttonDrawTable.Enabled = true;
            cmGrid.Enabled = true;

            // Each controller gets bidBrowser set to this control so it can call back into it.
            if (treeViewController == null)
            {
                SprinklerSystemIntersectTreeViewController controller = new SprinklerSystemIntersectTreeViewController();
                controller.bidBrowser = this;
                this.treeViewController = controller;
            }
            else
            {
                try
                {
                    if (treeViewController is SprinklerSystemIntersectTreeViewController)
                    {
                        SprinklerSystemIntersectTreeViewController controller = treeViewController as SprinklerSystemIntersectTreeViewController;
                        controller.bidBrowser = this;
                        this.treeViewController = controller;

                    }
                    else
                    {
                        // Any controller that is not the sprinkler type is cast with "as". If it
                        // is not the reverse-space type either, the cast yields null, the
                        // bidBrowser assignment throws, and the catch installs a new default
                        // controller instead.
                        SprinklerSystemIntersectTreeView_ReverseSpace_Controller controller = treeViewController as SprinklerSystemIntersectTreeView_ReverseSpace_Controller;
                        controller.bidBrowser = this;
                        this.treeViewController = controller;
                    }
                    
                }
                catch
                {
                    SprinklerSystemIntersectTreeViewController controller = new SprinklerSystemIntersectTreeViewController();
                    controller.bidBrowser = this;
                    this.treeViewController = controller;
                }
            }


                _displayDTController = new ShowDataTableOpenings();
            
            // Runs last, after every field used for building the tree has been assigned above.
            UpdateTree();
        }


        // if selected row has Intersection info -> get that rows that intersect the openingg
        public List<DataRow> GetRelatedRowsInterference(string UniqueId, ref DataTable dt)
        {
            // Relation rows are matched with DataTable.Select. Each relation's JoinsToElementID is
            // then compared with every UNIQUE_ID of dt in upper case, so "ab" matches "AB", and a
            // target linked twice is returned twice.
            List<DataRow> finded = new List<DataRow>();
            // The id is quoted with single quotes doubled, so an id containing an apostrophe still
            // forms a valid filter literal.
            string filterExpression = "[ElementID] = '" + EscapeFilterValue(UniqueId) + "'";
            DataRow[] rows = ElementRelations.Select(filterExpression);
            foreach (DataRow r in rows)
            {
                // A LINQ query is never null, so the null check below always passes. A dt row
                // whose UNIQUE_ID is DBNull yields null from Field<string>, and ToUpper then
                // throws; that exception is not caught here.
                EnumerableRowCollection<DataRow> query2 =
                    from relatedElement in dt.AsEnumerable()
                    where relatedElement.Field<string>("UNIQUE_ID").ToUpper() == r.Field<string>("JoinsToElementID").ToUpper()
                    select relatedElement;
                if (query2 != null)
                {
                    foreach (DataRow dr in query2)
                    {
                        finded.Add(dr);
                    }
                }
            }
            return finded;
        }


        /// <summary>
        /// For each id, deletes the relations where the id is the ElementID side, then every
        /// AdditionalInfo row with that UNIQUE_ID. Relations that only point to the id through
        /// JoinsToElementID are kept.
        /// </summary>
        public void RemoveRowsFromRelatedElement(HashSet<string> ElementsID)
        {
            foreach (string UniqueId in ElementsID)
            {
                string filterExpression = "[ElementID] = '" + EscapeFilterValue(UniqueId) + "'";
                DataRow[] rows = null;
                try
                {
                    // Select returns an array copy of the matching rows, so removing rows from the
                    // table while looping over that array is allowed.
                    rows = ElementRelations.Select(filterExpression);
                    if (rows != null && rows.Count() > 0)
                    {
                        foreach (DataRow revelm in rows)
                        {
                            // Each removal is wrapped separately, so one failing row does not stop
                            // the others or the AdditionalInfo cleanup below.
                            try
                            {
                                ElementRelations.Rows.Remove(revelm);
                            }
                            catch
                            {

                            }
                        }
                    }
                   
                }
                catch
                {

                }
                try
                {
                    filterExpression = "[UNIQUE_ID] = '" + EscapeFilterValue(UniqueId) + "'";
                    rows = AdditionalInfo.Select(filterExpression);
                    if (rows != null && rows.Count() > 0)
                    {
                        foreach (DataRow revelm in rows)
                        {
                            try
                            {
                                AdditionalInfo.Rows.Remove(revelm);
                            }
                            catch
                            {

                            }
                        }
                    }
                }
                catch
                {

                }
            }
        }


        /// <summary>
        /// Mirror of GetRelatedRowsInterference: it finds relations whose JoinsToElementID is the
        /// given id and returns the dt rows whose UNIQUE_ID equals each relation's ElementID,
        /// compared case-insensitively, with duplicates kept.
        /// </summary>
        public List<DataRow> GetRelatedRowsInterferenceReverse(string UniqueId, ref DataTable dt)
        {
            List<DataRow> finded = new List<DataRow>();
            string filterExpression = "[JoinsToElementID] = '" + EscapeFilterValue(UniqueId) + "'";
            DataRow[] rows = ElementRelations.Select(filterExpression);
            foreach (DataRow r in rows)
            {
                EnumerableRowCollection<DataRow> query2 =
                    from relatedElement in dt.AsEnumerable()
                    where relatedElement.Field<string>("UNIQUE_ID").ToUpper() == r.Field<string>("ElementID").ToUpper()
                    select relatedElement;
                if (query2 != null)
                {
                    foreach (DataRow dr in query2)
                    {
                        finded.Add(dr);
                    }
                }
            }
            return finded;
        }

        /// <summary>
        /// Returns the first dt row whose UNIQUE_ID matches case-insensitively, or null. Null is
        /// also returned when any exception is caught, for example a null UniqueId or a row with an
        /// empty UNIQUE_ID cell reached before the match.
        /// </summary>
        public DataRow GetRowByUNIQUEID(string UniqueId, ref DataTable dt)
        {
            try
            {
                DataRow finded = null;

                EnumerableRowCollection<DataRow> query2 =
                    from relatedElement in dt.AsEnumerable()
                    where relatedElement.Field<string>("UNIQUE_ID").ToUpper() == UniqueId.ToUpper()
                    select relatedElement;
                if (query2 != null)
                {
                    foreach (DataRow dr in query2)
                    {
                        finded = dr;
                        break;
                    }
                }

                return finded;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Finds the space or room linked to an element through its relations. It first looks for
        /// the id as ElementID and, if nothing is found, as JoinsToElementID.
        /// </summary>
        public SpatialElement GetSpatialElementFromReletions(string uid)
        {
            try
            {
                string filterExpression = "[ElementID] = '" + EscapeFilterValue(uid) + "'";
                DataRow[] rows = ElementRelations.Select(filterExpression);
                if (rows == null || (rows != null && rows.Count() == 0))
                {
                    filterExpression = "[JoinsToElementID] = '" + EscapeFilterValue(uid) + "'";
                    rows = ElementRelations.Select(filterExpression);
                }

                if (rows == null || (rows != null && rows.Count() == 0))
                {
                    return null;
                }
                else
                {
                    // Only the first relation is used, and its ElementID side is always read. When
                    // the match came through JoinsToElementID, this is the other element of the
                    // pair, and its AdditionalInfo row supplies SpatialElementId.
                    string filterExpressionInfo = "[UNIQUE_ID] = '" + EscapeFilterValue(Convert.ToString(rows[0]["ElementID"])) + "'";
                    DataRow[] rowsinForm = AdditionalInfo.Select(filterExpressionInfo);
                    if (rowsinForm == null || (rowsinForm != null && rowsinForm.Count() == 0))
                    {
                        return null;
                    }
                    else
                    {
                        // The cell is cast straight to int, so a DBNull or non-int value throws
                        // and the catch returns null; an id that resolves to a non-spatial element
                        // also gives null through the "as" cast.
                        SpatialElement Space = CollectorUtils.GetElement(_uiApp.ActiveUIDocument.Document, (int)rowsinForm[0]["SpatialElementId"]) as SpatialElement;
                        return Space;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Resolves an id in the active document and returns it only if it is a SpatialElement,
        /// otherwise null; any exception also yields null.
        /// </summary>
        public SpatialElement GetSpatialElement( int spatialId)
        {
            try
            {
                SpatialElement Space = CollectorUtils.GetElement(_uiApp.ActiveUIDocument.Document, spatialId) as SpatialElement;
                return Space;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted DataTable filter literal:
        /// a'b becomes a''b. A null id stays null, and string concatenation then yields the literal
        /// '', so the filter compares against an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Plain accessor for the backing checkbox field; setting it replaces the stored reference
        /// only and does not add or move any control.
        /// </summary>
        public CheckBox CheckBoxInverseTreeDependence
        {
            get
            {
                return _checkBoxInverseTreeDependence;
            }
            set
            {
                _checkBoxInverseTreeDependence = value;
            }
        }




    }
}
