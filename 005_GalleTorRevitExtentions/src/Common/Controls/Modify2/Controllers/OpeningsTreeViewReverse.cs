/*
 * Builds a WinForms tree of openings grouped under the elements they join, reading relation, data
 * and additional-info tables held by the browser it is attached to. UpdateTree is the entry point:
 * for each distinct target in the relation table it finds that target's row and collects the rows
 * that join it. Each related row becomes a change-type node, and the target is placed under it
 * along the remaining grouping fields by NewMethod. Opening nodes then go under that path, through
 * CreateOpeningNode for real rows or as "New Opening" subtrees for virtual rows. Every node that
 * represents data is recorded in the browser's node-to-rows map, so the browser can find the
 * DataRows behind a selected node. The browser field must be set before UpdateTree runs, because
 * the tree control, tables and map are all reached through it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common.Controls.Modify2;
namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// Reverse view of the openings tree: the element that openings join to is the grouping anchor,
    /// and the openings hang beneath it instead of the other way round.
    /// </summary>
    public class OpeningsTreeViewReverse : OpeningsTreeViewInvisbleGroupingFields, ITreeViewController
    {
        /// <summary>
        /// Hides the base class member with the Modify2 browser type; every table, the tree control
        /// and the node-to-rows map used below are read from this instance.
        /// </summary>
        public new BidBrowserModify2 bidBrowser;
        public void InitOpenings(Autodesk.Revit.DB.Document currentDocument, List<DocumentInfo> SelectedLinkedDocumentInformationData)
        {

        }
        /// <summary>
        /// Rebuilds the whole tree from scratch; groupFields may be null, which is treated as no
        /// user grouping fields.
        /// </summary>
        public void UpdateTree(List<string> groupFields)
        {
            var gf = new List<string>();
            if (groupFields != null) gf.AddRange(groupFields);
            // The change-type field is dropped from the user fields because the change-type level
            // is built separately as the first level under the root.
            gf.Remove(GlobalParametersOpenings.ChangeTypeOpeningFiledName);
            gf.Remove("OpeningUID");

            // Invisible fields are appended here, but each per-element copy below removes them
            // again, so the path under a change node uses only the remaining user fields.
            gf.AddRange(InvisibleGroupingFields);
            // BeginUpdate suppresses repainting while nodes are added; it is paired with EndUpdate
            // near the end of this method.
            bidBrowser.treeView.BeginUpdate();

            // The map is keyed by TreeNode, so it is cleared together with the nodes; otherwise
            // entries for discarded nodes would stay in it.
            bidBrowser._treeRows.Clear();

            bidBrowser.treeView.Nodes.Clear();
            TreeNode root = null;

            // Each link of the chain is checked so a missing document or project information falls
            // back to the localized generic caption rather than throwing.
            if (bidBrowser._uidoc != null && bidBrowser._uidoc.Document != null && bidBrowser._uidoc.Document.ProjectInformation != null &&
                !string.IsNullOrEmpty(bidBrowser._uidoc.Document.ProjectInformation.Name))
            {
                root = bidBrowser.treeView.Nodes.Add(bidBrowser._uidoc.Document.ProjectInformation.Name);
            }
            else
            {
                root = bidBrowser.treeView.Nodes.Add(Ac.Mui.Localization.GetString("globalCaptionDocument"));
            }
            TreeNode parrent = root;

            // Each distinct JoinsToElementID string is one element that openings join; it becomes
            // one pass of the loop below.
            var UniqeReletedTo = GetUniqueReletedToValues();
            foreach (var item in UniqeReletedTo)
            {

                var globalElementUID = item;
                // May return null when no data row carries this UNIQUE_ID; NewMethod then adds no
                // grouping path for it.
                var globalElement = GetDataRowUniqueID(ref bidBrowser._dataTable, globalElementUID);

                // Reset for every joined element so its change-type lookup always starts at the
                // root, not at a node left over from the previous element.
                parrent = root;

                List<string> myTemps = new List<string>();
                myTemps.AddRange(gf);
                // Example: gf of ["Level", "Category", hidden1] with hidden1 invisible leaves
                // myTemps as ["Level", "Category"].
                myTemps.RemoveAll(x => InvisibleGroupingFields.Contains(x));
                // Rows of the main table whose UNIQUE_ID is the ElementID of a relation pointing
                // at this element, i.e. the openings joining it.
                var Relations = GetRelatedRowsFormJoinsTo(globalElementUID, ref bidBrowser._dataTable);




                var dumyList = new List<TreeNode>();
                if (Relations != null && Relations.Count > 0)
                {
                    foreach (var rel in Relations)
                    {
                        var isVirutal = false;
                        try
                        {
                            // Rows without the IS_VIRTUAL_ROW column, or with a non-bool value,
                            // make the cast throw and keep the default false.
                            isVirutal = (bool)rel["IS_VIRTUAL_ROW"];
                        }
                        catch
                        {

                        }

                        // The change-type value is read from the additional-info row matching the
                        // opening's UNIQUE_ID, not from the main table row.
                        var local = bidBrowser.GetAditionalInfoDataRowUniqueIDREFACTORED(bidBrowser.AdditionalInfo,
                          rel["UNIQUE_ID"].ToString());
                        var chengedNode = bidBrowser.FindCreteChangeRow(parrent,
                            local, InvisibleGroupingFields);


                        // Nodes are compared by caption, so several openings with the same change
                        // type yield one entry and the work below runs once per change group of
                        // this element.
                        if (!dumyList.Any(x => x.Text == chengedNode.Text))
                        {
                            dumyList.Add(chengedNode);
                        }

                    }
                }

                foreach (var rel in dumyList)
                {


                    parrent = rel;
                    // Passing true places the joined element's grouping path under the change node
                    // without adding its row to that leaf's map entry; only an empty list is
                    // registered for the leaf.
                    parrent = NewMethod(myTemps, parrent, globalElementUID, globalElement, true);






                    // Every relation row is checked against every change node; only rows whose
                    // change value matches the node's tag are placed beneath it.
                    if (Relations != null && Relations.Count > 0)
                    {
                        foreach (var r in Relations)
                        {
                            var IsVirtualRow = false;
                            try
                            {
                                IsVirtualRow = (bool)r["IS_VIRTUAL_ROW"];
                            }
                            catch
                            {

                            }
                            {

                                // All openings of the current change group are added under the
                                // same leaf returned by NewMethod.
                                var tempParent = parrent;
                                var local = bidBrowser.GetAditionalInfoDataRowUniqueIDREFACTORED(bidBrowser.AdditionalInfo,
                                    r["UNIQUE_ID"].ToString());

                                var fieldName = GlobalParametersOpenings.ChangeTypeOpeningFiledName;
                                // Indexing throws if the lookup row is null or lacks the
                                // change-type column; nothing here catches that.
                                var udValue = local[fieldName];
                                TreeNode match = null;
                                var mathNode = rel;
                                if (mathNode.Tag is TreeViewTag)
                                {
                                    var t = mathNode.Tag as TreeViewTag;
                                    // Equals on the boxed values, so for example two boxed enum
                                    // values of the same member match, while an enum and its
                                    // integer do not.
                                    if (udValue.Equals(t.FieldValue)) match = mathNode;
                                }
                                {
                                    if (match != null)
                                    {

                                        if (!IsVirtualRow)
                                        {
                                            // Real opening rows get an "Opening" node with one
                                            // child for the joined element and one for the opening
                                            // itself.
                                            CreateOpeningNode(tempParent, r, globalElement);
                                        }
                                        else
                                        {

                                            // Virtual rows have no element of their own, so a
                                            // placeholder "New Opening" node is built with a fresh
                                            // Guid value that no other tag will ever equal.
                                            var nd = tempParent.Nodes.Add("New Opening");
                                            nd.Tag = new TreeViewTag("new", Guid.NewGuid().ToString(), "New Opening");
                                            try
                                            {
                                                // The element info object is stored in a data
                                                // column; "as" leaves eii null when the column holds
                                                // something else, and the node is then skipped.
                                                var eii = globalElement["ZALTEZAElementHid"] as ElementInfoCS;



                                                if (eii != null && eii.Element != null)
                                                {
                                                    string FLNAME = "";



                                                    string FAMLTYPE = "";
                                                    string FAMLINSTANCE = "";
                                                    Autodesk.Revit.DB.Mechanical.Space Space = null;


                                                    ElementInfoUtils.GetFamilyAndTypeInfo(eii.Element, ref FLNAME, ref FAMLTYPE, ref FAMLINSTANCE, ref Space);
                                                    var nd1 = nd.Nodes.Add(FAMLINSTANCE);
                                                    // The child is tagged with the joined element's
                                                    // UNIQUE_ID and mapped to its row, so selecting it
                                                    // shows the joined element.
                                                    nd1.Tag = new TreeViewTag("ahaaa", globalElement["UNIQUE_ID"], null);
                                                    if (!bidBrowser._treeRows.ContainsKey(nd1))
                                                    {
                                                        bidBrowser._treeRows.Add(nd1, new List<DataRow>());
                                                    }
                                                    // Appends instead of replacing, so a node reached
                                                    // twice would list the row twice.
                                                    bidBrowser._treeRows[nd1].Add(globalElement);

                                                }


                                            }
                                            catch
                                            {

                                            }

                                            try
                                            {
                                                string FLNAME = "";
                                                string FAMLTYPE = "";

                                                try
                                                {
                                                    var eii = globalElement["ZALTEZAElementHid"] as ElementInfoCS;

                                                    if (eii != null && eii.Element != null)
                                                    {
                                                        string FAMLINSTANCE = "";
                                                        Autodesk.Revit.DB.Mechanical.Space Space = null;


                                                        ElementInfoUtils.GetFamilyAndTypeInfo(eii.Element, ref FLNAME, ref FAMLTYPE, ref FAMLINSTANCE, ref Space);




                                                    }
                                                }
                                                catch
                                                {

                                                }

                                                // Added even when the element lookup above failed,
                                                // and mapped to the virtual relation row so
                                                // selecting it shows that row's data.
                                                var nd2 = nd.Nodes.Add("Opening form Xml");
                                                if (!bidBrowser._treeRows.ContainsKey(nd2))
                                                {
                                                    bidBrowser._treeRows.Add(nd2, new List<DataRow>());
                                                }
                                                bidBrowser._treeRows[nd2].Add(r);


                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }

                }





            }
            // Only the root is expanded; deeper levels stay collapsed until the user opens them.
            root.Expand();
            // Icons are set from the invisible grouping fields, not from the user fields passed
            // in.
            SetImages(root, InvisibleGroupingFields);

            // Selecting the root before EndUpdate gives the grid a defined starting selection when
            // painting resumes.
            bidBrowser.treeView.SelectedNode = root;
            bidBrowser.treeView.EndUpdate();
            if (bidBrowser.SortTreeView)
            {
                // When tree sorting is on, any sort on the data table's default view is removed,
                // leaving the rows in table order.
                bidBrowser._dataTable.DefaultView.Sort = "";
            }

            bidBrowser.Refresh();
            bidBrowser.treeView.Refresh();
            // Called last so the grid reflects the fully built tree and the map filled above.
            bidBrowser.SelectFirstCellOfGrid();
        }

        /// <summary>
        /// Adds an "Opening" node under parent for an opening (relatedRow) joining the element in
        /// dr, with children for both; any exception is swallowed and the tree keeps whatever was
        /// added up to that point.
        /// </summary>
        private void CreateOpeningNode(TreeNode parent, DataRow relatedRow, DataRow dr)
        {
            try
            {
                var eii = dr["ZALTEZAElementHid"] as ElementInfoCS;
                // Nothing is added at all when the joined element has no element info, even if the
                // opening row itself has one.
                if (eii != null && eii.Element != null)
                {
                    // The parameter is reused for the new "Opening" node, so both children below
                    // go under it, not under the caller's node.
                    parent = parent.Nodes.Add("Opening");

                    // The "Opening" node itself gets no map entry; only its two children carry
                    // rows.
                    parent.Tag = new TreeViewTag("ahaaa", dr["UNIQUE_ID"], null);


                    try
                    {
                        eii = dr["ZALTEZAElementHid"] as ElementInfoCS;
                        if (eii != null && eii.Element != null)
                        {
                            string FLNAME = "";
                            string FAMLTYPE = "";
                            string FAMLINSTANCE = "";
                            Autodesk.Revit.DB.Mechanical.Space Space = null;


                            // Fills the ref strings from the Revit element; only the instance text
                            // is used here, as the node caption.
                            ElementInfoUtils.GetFamilyAndTypeInfo(eii.Element, ref FLNAME, ref FAMLTYPE, ref FAMLINSTANCE, ref Space);
                            var nd = parent.Nodes.Add(FAMLINSTANCE);
                            nd.Tag = new TreeViewTag("ahaaa", dr["UNIQUE_ID"], null);
                            if (!bidBrowser._treeRows.ContainsKey(nd))
                            {
                                bidBrowser._treeRows.Add(nd, new List<DataRow>());
                            }
                            // The first child represents the joined element and maps to dr.
                            bidBrowser._treeRows[nd].Add(dr);

                        }


                    }
                    catch
                    {

                    }

                    try
                    {
                        // The second child uses the opening's own element info; if that is missing
                        // only the joined-element child exists.
                        eii = relatedRow["ZALTEZAElementHid"] as ElementInfoCS;
                        if (eii != null && eii.Element != null)
                        {
                            string FLNAME = "";
                            string FAMLTYPE = "";
                            string FAMLINSTANCE = "";
                            Autodesk.Revit.DB.Mechanical.Space Space = null;


                            ElementInfoUtils.GetFamilyAndTypeInfo(eii.Element, ref FLNAME, ref FAMLTYPE, ref FAMLINSTANCE, ref Space);


                            var nd = parent.Nodes.Add(FAMLINSTANCE);
                            // The tag carries the joined element's UNIQUE_ID even though this
                            // child is mapped to the opening row below.
                            nd.Tag = new TreeViewTag("ahaaa", dr["UNIQUE_ID"], null);
                            if (!bidBrowser._treeRows.ContainsKey(nd))
                            {
                                bidBrowser._treeRows.Add(nd, new List<DataRow>());
                            }
                            bidBrowser._treeRows[nd].Add(relatedRow);

                        }


                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Finds or creates the child of parent for the change-type value of dr and returns it;
        /// with a null row or no change-type column in the data table, parent itself is returned
        /// unchanged.
        /// </summary>
        private TreeNode FindCreteChangeRow(TreeNode parent,
            DataRow dr)
        {
            if (dr != null)
            {
                var fieldName = GlobalParametersOpenings.ChangeTypeOpeningFiledName;
                if (!bidBrowser._dataTable.Columns.Contains(fieldName))
                {
                    return parent;
                }
                // The value is read from dr but the column check above is made on the main data
                // table, so dr must also carry the column.
                var udValue = dr[fieldName];
                TreeNode match = null;

                // Only direct children are searched, so each call works on a single level of the
                // tree.
                foreach (TreeNode node in parent.Nodes) //one by one nodes at root level
                {
                    var t = node.Tag as TreeViewTag;
                    if (t == null) continue;

                    // Children with a null FieldValue never match because Equals is called on the
                    // row value, not on the tag value.
                    if (udValue.Equals(t.FieldValue)) //match found
                    {

                        string cp = "";
                        if (dr[fieldName] is ElementChangeType)
                        {
                            // An existing node's tag caption is refreshed to the current name, but
                            // the node text is left as it was.
                            cp = ElementChangeTypeUtils.GetName((ElementChangeType)dr[fieldName]);
                            t.Caption = cp;
                            node.Tag = t;
                        }


                        match = node; //store it in match container
                        break; //no need to search anymore                    
                    }
                }

                if (match == null) //no match was found for udValue
                {
                    TreeViewTag tag = null;
                    string text = "";
                    System.Drawing.Color cl = System.Drawing.Color.Black;
                    try
                    {
                        // A value that is not an ElementChangeType makes the cast throw, leaving
                        // the text empty and the color black.
                        var t = (ElementChangeType)dr[fieldName];
                        text = ElementChangeTypeUtils.GetName(t);
                        cl = ElementChangeTypeUtils.GetColor(t);

                    }
                    catch
                    {


                    }
                    // Caption choice in order: empty value gives the localized empty caption, a
                    // named change type gives its name, a visible field gives the raw value, and
                    // an invisible field gets special handling below.
                    if ((udValue == null) || (String.IsNullOrEmpty(udValue.ToString())))
                    {
                        match = parent.Nodes.Add(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                        tag = new TreeViewTag(fieldName, udValue, text, cl);

                    }
                    else
                        if (text != "")
                        {
                            match = parent.Nodes.Add(text);
                            tag = new TreeViewTag(fieldName, udValue, text, cl);

                        }
                        else
                            if (!InvisibleGroupingFields.Contains(fieldName))
                            {
                                match = parent.Nodes.Add(udValue.ToString());
                                tag = new TreeViewTag(fieldName, udValue, text, cl);


                            }
                            else
                            {
                                string FLNAME = string.Empty;
                                string FAMLTYPE = string.Empty;
                                string FAMLINSTANCE = string.Empty;
                                Autodesk.Revit.DB.Mechanical.Space Space = null;
                                // Reached only for invisible fields whose value produced no name
                                // text above.
                                var t = ElementChangeType.None;
                                var passed = false;
                                try
                                {
                                    t = (ElementChangeType)dr[fieldName];
                                    passed = true;
                                }
                                catch
                                {

                                }
                                if (passed)
                                {
                                    switch (t)
                                    {
                                        // A "New" value gets a fresh Guid as tag value, so the
                                        // search above never matches it and each call creates
                                        // another "New Opening" node.
                                        case ElementChangeType.New:
                                            {
                                                match = parent.Nodes.Add("New Opening");
                                                tag = new TreeViewTag(fieldName, Guid.NewGuid().ToString(), "New Opening", cl);
                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    // Values that are not change types fall back to the element's
                                    // instance name, or a fixed caption when the row has no
                                    // element info.
                                    var ax = dr["ZALTEZAElementHid"] as ElementInfoCS;
                                    if (ax != null)
                                    {
                                        ElementInfoUtils.GetFamilyAndTypeInfo(ax.Element, ref FLNAME, ref FAMLTYPE, ref FAMLINSTANCE, ref Space);

                                        match = parent.Nodes.Add(FAMLINSTANCE);
                                        tag = new TreeViewTag(fieldName, udValue, text, cl);
                                    }
                                    else
                                    {
                                        match = parent.Nodes.Add("New Window Opening");
                                        tag = new TreeViewTag(fieldName, udValue, text, cl);
                                    }
                                }
                            }
                    // Color comes from the change type when the cast worked, otherwise black.
                    match.Tag = tag;
                    match.ForeColor = cl;
                }

                // Returning the matched or created child lets the caller continue building one
                // level deeper.
                parent = match; //jump down to next level
            }

            return parent;
        }

        /// <summary>
        /// Adds a child named after dr's element instance, maps it to dr and returns it; when dr
        /// has no element info the original parent is returned.
        /// </summary>
        private TreeNode CreateInsatnceNode(TreeNode parent,
      DataRow dr)
        {
            try
            {
                var eii = dr["ZALTEZAElementHid"] as ElementInfoCS;
                if (eii != null && eii.Element != null)
                {
                    string FLNAME = "";
                    string FAMLTYPE = "";
                    string FAMLINSTANCE = "";
                    Autodesk.Revit.DB.Mechanical.Space Space = null;


                    ElementInfoUtils.GetFamilyAndTypeInfo(eii.Element, ref FLNAME, ref FAMLTYPE, ref FAMLINSTANCE, ref Space);

                    // parent is reassigned before tagging, so a later exception still returns the
                    // new child, without its map entry.
                    parent = parent.Nodes.Add(FAMLINSTANCE);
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
        /// Walks groupingFields in order, finding or creating one child per field value, and
        /// returns the deepest node; for example, fields ["Level", "Category"] with values "L1" and
        /// "Walls" yield root, then L1, then Walls, and a second row with "L1" and "Doors" reuses
        /// the L1 node.
        /// </summary>
        private TreeNode NewMethod(List<string> groupingFields, TreeNode parent,
            string uid,
            DataRow dr, bool IsVirtualRow = false)
        {


            if (dr != null)
            {
                foreach (var fieldName in groupingFields)
                {
                    // Fields missing from the data table are skipped without adding a level, so
                    // the depth of the path can be less than the number of fields.
                    if (bidBrowser._dataTable.Columns.Contains(fieldName))
                    {
                        // An unset database value is DBNull, whose string form is empty, so it
                        // gets the empty caption below.
                        var udValue = dr[fieldName];
                        TreeNode match = null;

                        foreach (TreeNode node in parent.Nodes) //one by one nodes at root level
                        {
                            var t = node.Tag as TreeViewTag;
                            if (t == null) continue;

                            if (udValue.Equals(t.FieldValue)) //match found
                            {

                                string cp = "";
                                if (dr[fieldName] is ElementChangeType)
                                {
                                    cp = ElementChangeTypeUtils.GetName((ElementChangeType)dr[fieldName]);
                                    t.Caption = cp;
                                    node.Tag = t;
                                }
                                match = node; //store it in match container
                                break; //no need to search anymore                    
                            }
                        }

                        if (match == null) //no match was found for udValue
                        {
                            TreeViewTag tag = null;
                            string text = "";
                            System.Drawing.Color cl = System.Drawing.Color.Black;
                            try
                            {
                                // Unlike the cast in FindCreteChangeRow, a type check comes first,
                                // so non-enum values skip this block without an exception.
                                if (dr[fieldName] is ElementChangeType)
                                {
                                    var t = (ElementChangeType)dr[fieldName];
                                    text = ElementChangeTypeUtils.GetName(t);
                                    cl = ElementChangeTypeUtils.GetColor(t);
                                }

                            }
                            catch
                            {


                            }
                            if ((udValue == null) || (String.IsNullOrEmpty(udValue.ToString())))
                            {
                                // All empty values of this field share one node, because later
                                // rows find it by the same tag value.
                                match = parent.Nodes.Add(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                                tag = new TreeViewTag(fieldName, udValue, text, cl);

                            }
                            else
                                if (text != "")
                                {
                                    match = parent.Nodes.Add(text);
                                    tag = new TreeViewTag(fieldName, udValue, text, cl);

                                }
                                else
                                    if (!InvisibleGroupingFields.Contains(fieldName))
                                    {
                                        match = parent.Nodes.Add(udValue.ToString());
                                        tag = new TreeViewTag(fieldName, udValue, text, cl);


                                    }
                                    else
                                    {
                                        string FLNAME = string.Empty;
                                        string FAMLTYPE = string.Empty;
                                        string FAMLINSTANCE = string.Empty;
                                        Autodesk.Revit.DB.Mechanical.Space Space = null;
                                        var t = ElementChangeType.None;
                                        var passed = false;
                                        try
                                        {
                                            t = (ElementChangeType)dr[fieldName];
                                            passed = true;
                                        }
                                        catch
                                        {

                                        }
                                        if (passed)
                                        {
                                            switch (t)
                                            {
                                                case ElementChangeType.New:
                                                    {
                                                        match = parent.Nodes.Add("New Opening");
                                                        // A fresh Guid as tag value means later rows with
                                                        // "New" never match this node, so each such row gets
                                                        // its own "New Opening" node at this level.
                                                        tag = new TreeViewTag(fieldName, Guid.NewGuid().ToString(), "New Opening", cl);
                                                        break;
                                                    }
                                            }
                                        }
                                        else
                                        {
                                            var ax = dr["ZALTEZAElementHid"] as ElementInfoCS;
                                            if (ax != null)
                                            {
                                                ElementInfoUtils.GetFamilyAndTypeInfo(ax.Element, ref FLNAME, ref FAMLTYPE, ref FAMLINSTANCE, ref Space);

                                                match = parent.Nodes.Add(FAMLINSTANCE);
                                                tag = new TreeViewTag(fieldName, udValue, text, cl);
                                            }
                                            else
                                            {
                                                match = parent.Nodes.Add("New Window Opening");
                                                tag = new TreeViewTag(fieldName, udValue, text, cl);
                                            }
                                        }
                                    }
                            match.Tag = tag;
                            match.ForeColor = cl;
                        }

                        // The next field is searched among the children of the node just matched
                        // or created.
                        parent = match; //jump down to next level (and next field in gf)
                    }
                }

                // The leaf always gets a map entry, even an empty one, so lookups for it find a
                // list.
                if (!bidBrowser._treeRows.ContainsKey(parent))
                {
                    bidBrowser._treeRows.Add(parent, new List<DataRow>());
                }
                // Virtual rows mark the path only; their row is not listed under the leaf.
                if (!IsVirtualRow)
                {
                    bidBrowser._treeRows[parent].Add(dr);
                }
            }
            return parent;
        }
        /// <summary>
        /// Returns each distinct JoinsToElementID string once, in first-seen order; any failure,
        /// such as a missing table or column, yields an empty list.
        /// </summary>
        public List<string> GetUniqueReletedToValues()
        {


            var rt = new List<string>();
            try
            {
                var unq = bidBrowser.ElementRelations.AsEnumerable().Select(r => r["JoinsToElementID"].ToString()).Distinct().ToList();
                rt = unq;
            }
            catch
            {


            }
            return rt;
        }
        /// <summary>
        /// Follows relations from target to sources: for each relation whose JoinsToElementID
        /// equals UniqueId, adds every row of dt whose UNIQUE_ID equals that relation's ElementID.
        /// </summary>
        public List<DataRow> GetRelatedRowsFormJoinsTo(string UniqueId, ref DataTable dt)
        {
            var relatedRows =
                from myRow in bidBrowser.ElementRelations.AsEnumerable()
                where myRow["JoinsToElementID"].ToString() == UniqueId
                select myRow;
            var relatedRows2 = new List<DataRow>();



            // Rows come out grouped by relation order; two relations naming the same ElementID add
            // the same row twice.
            foreach (var drRel in relatedRows)
            {
                var relatedRows1 =
                    from myRow1 in dt.AsEnumerable()
                    where myRow1.Field<string>("UNIQUE_ID") == drRel["ElementID"].ToString()
                    select myRow1;
                relatedRows2.AddRange(relatedRows1.ToList());

            }


            return relatedRows2;

        }
        /// <summary>
        /// The opposite direction: finds the first relation whose ElementID equals UniqueId and
        /// returns the rows of dt that match its JoinsToElementID.
        /// </summary>
        public List<DataRow> GetRelatedRows(string UniqueId, ref DataTable dt)
        {
            var relatedRows2 = new List<DataRow>();
            foreach (DataRow drRel in bidBrowser.ElementRelations.Rows)
            {
                if (UniqueId == drRel["ElementID"].ToString())
                {
                    var relatedRows =
                       from myRow in dt.AsEnumerable()
                       where myRow.Field<string>("UNIQUE_ID") == drRel["JoinsToElementID"].ToString()
                       select myRow;
                    relatedRows2 = relatedRows.ToList();
                    // Only the first matching relation counts; further joins of the same element
                    // are not included.
                    break;
                }

            }
            // Empty when no relation starts at UniqueId.
            return relatedRows2;
        }
        /// <summary>
        /// Linear scan returning the first row whose UNIQUE_ID string equals UniqueId, or null when
        /// none does.
        /// </summary>
        public DataRow GetDataRowUniqueID(ref DataTable dt, string UniqueId)
        {
            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    // A row that throws here, for instance a deleted row, is skipped and the scan
                    // goes on.
                    if (dr["UNIQUE_ID"].ToString() == UniqueId)
                    {

                        return dr;
                    }
                }
                catch
                {


                }
            }

            return null;
        }

        /// <summary>
        /// Visits children before the node itself, so every node in the subtree is checked, the
        /// root included.
        /// </summary>
        public void SetImages(TreeNode rootNode, List<string> groupFields)
        {
            foreach (TreeNode node in rootNode.Nodes)
            {
                SetImages(node, groupFields);
            }
            if (rootNode.Tag != null &&
                rootNode.Tag is TreeViewTag)
            {
                var t = (rootNode.Tag as TreeViewTag);
                // Only nodes whose tag field is in groupFields get image 1; all other nodes keep
                // the tree's default image.
                if (groupFields.Contains(t.FieldName))
                {
                    rootNode.ImageIndex = 1;
                    rootNode.SelectedImageIndex = 1;
                }


            }
        }
    }
}
