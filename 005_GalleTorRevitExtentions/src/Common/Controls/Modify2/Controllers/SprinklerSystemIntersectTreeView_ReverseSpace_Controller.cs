using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// The sprinklers' interference tree turned round, by space: under the root the space of each hit element
    /// (from the relations' additional info), under it the hit element, and under that the checked elements that
    /// hit it.
    /// </summary>
    internal class SprinklerSystemIntersectTreeView_ReverseSpace_Controller : ITreeViewController
    {
        public BidBrowserModify2 bidBrowser;

        public void UpdateTree(List<string> groupFields)
        {
            bidBrowser._treeRows.Clear();
            bidBrowser.treeView.Nodes.Clear();
            bidBrowser.treeView.BeginUpdate();
            Document document = bidBrowser._uidoc == null ? null : bidBrowser._uidoc.Document;
            TreeNode root = bidBrowser.treeView.Nodes.Add(document != null && document.ProjectInformation != null && !string.IsNullOrEmpty(document.ProjectInformation.Name)
                ? document.ProjectInformation.Name : Ac.Mui.Localization.GetString("globalCaptionDocument"));

            DataTable dataTable = bidBrowser._dataTable;
            foreach (string hitId in bidBrowser.ElementRelations.Rows.Cast<DataRow>().Select(r => r["JoinsToElementID"].ToString()).Distinct())
            {
                DataRow hitRow = bidBrowser.GetRowByUNIQUEID(hitId, ref dataTable);
                if (hitRow == null)
                    continue;
                SpatialElement space = bidBrowser.GetSpatialElementFromReletions(hitId);
                string spaceName = space == null ? TranslationUtilities.GetMessageText("globalCaptionEmptyPlus") : space.Name;
                TreeNode spaceNode = root.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == spaceName)
                    ?? root.Nodes.Add(spaceName);
                spaceNode.Tag = new TreeViewTag("SpatialElementId", space == null ? (object)null : space.Id.IntegerValue, spaceName);

                TreeNode hitNode = AddRowNode(spaceNode, hitRow);
                foreach (DataRow checkedRow in bidBrowser.GetRelatedRowsInterferenceReverse(hitId, ref dataTable))
                    AddRowNode(hitNode, checkedRow);
            }
            bidBrowser.treeView.EndUpdate();
            root.Expand();
            bidBrowser.treeView.SelectedNode = root;
        }

        /// <summary>A node of the row's element ("type;  ID : id"), which stands for the row.</summary>
        private TreeNode AddRowNode(TreeNode parent, DataRow row)
        {
            ElementInfoCS info = row["ZALTEZAElementHid"] as ElementInfoCS;
            string family = "", type = "", typeName = "";
            Autodesk.Revit.DB.Mechanical.Space space = null;
            string text = row["UNIQUE_ID"].ToString();
            if (info != null && info.Element != null)
            {
                GalleTor.ElementUtils.ElementInfoUtils.GetFamilyAndTypeInfo(info.Element, ref family, ref type, ref typeName, ref space);
                text = typeName + ";  ID : " + info.Element.Id.IntegerValue;
            }
            TreeNode node = parent.Nodes.Add(text);
            node.Tag = new TreeViewTag(row["UNIQUE_ID"].ToString(), row["UNIQUE_ID"].ToString(), null);
            bidBrowser._treeRows[node] = new List<DataRow> { row };
            return node;
        }
    }
}
