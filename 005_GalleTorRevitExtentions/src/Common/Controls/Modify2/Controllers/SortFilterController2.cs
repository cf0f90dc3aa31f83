/*
 * Saves and restores the sort order and row filters of a BidBrowserModify2 as XML in application
 * data, and derives a row filter from the position of a tree node. Named configurations live at
 * "<AppSubFolder>/<category>/<name>". Serialize and Deserialize use the name as given, while
 * Rename and Delete append ".xml", so the same file is reached by passing its name with the
 * extension to the former and without it to the latter. SetSortAndFilter reads a stored
 * configuration back into the browser and refreshes its UI. The event-handler overload of
 * SetRowFilter turns a tree node click into a filter built from that node's ancestors. Most
 * failures are logged and swallowed, with null returned where a value is expected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

using Ac.Products;
using Ac.Mui;
using Ac.Gui;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.Exceptions;

using GalleTor.DebugUtilities;
using GalleTor.Utilities;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;

using GalleTor.Revit.Extentions.Common.EventHandlers;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    // classes for serialization sort and filter 
    public class SortFilterController2
    {
        #region Public properties
        public bool FromSelection = false; // true if I have to set the field from the selection
        public string AppSubFolder // the subfolder in the app data folder where to store serialization
        {
            get { return _appSubFolder; }
            set { _appSubFolder = value; }
        }
        #endregion

        #region Private variables
        string _appSubFolder = "SFS";
        #endregion

     

        #region Constructor
        public SortFilterController2(string appSubFolder)
        {
            _appSubFolder = appSubFolder;
        }
        #endregion

        #region Public methods
        // SetField in RowFilter manually
        public void SetRowFilter(BidBrowserModify2 bidBrowser, TreeNode node)
        {
            SetRowFilter(bidBrowser, node, true);
        }

        /// <summary>
        /// Builds the filter from the tags of the node and each ancestor below the root. A root
        /// node, an empty tag list or any exception leaves the browser with an empty RowFilter.
        /// When clearSelect is true, the sort list is cleared in both cases.
        /// </summary>
        public void SetRowFilter(BidBrowserModify2 bidBrowser, TreeNode node, bool clearSelect)
        {
            try
            {
                List<BidBrowserTreeViewTag> fields = new List<BidBrowserTreeViewTag>();
                SetRowFilter(node, ref  fields);
                if (fields.Count > 0)
                {
                    // Tags are ordered from the clicked node upward; e.g. clicking B under root >
                    // A > B gives B's tag, then A's.
                    bidBrowser.RowFilter = DataSetUtilities.GetKeyValueList4RowFilter(fields);
                    if (clearSelect)
                        bidBrowser.Sort.Clear();
                    return;
                }
                
            }
            catch { }

            bidBrowser.RowFilter.Clear();
            if (clearSelect)
                bidBrowser.Sort.Clear();


        }

        /// <summary>
        /// Recursion stops at the node with no parent, so the tree's root never contributes a tag.
        /// A tag that is not a BidBrowserTreeViewTag is added as null.
        /// </summary>
        private void SetRowFilter(TreeNode node, ref List<BidBrowserTreeViewTag> fields)
        {
            if (node.Parent == null)
                return;

            fields.Add(node.Tag as BidBrowserTreeViewTag);

            SetRowFilter(node.Parent, ref fields);
        }

        // SFS xml designation
        public void Serialize(string categoryName, string serializationName, BidBrowserModify2 bidBrowser)
        {
            SortFilterSerialization2 sfs = new SortFilterSerialization2();

            // The browser's lists are assigned, not copied, into the serialization object.
            sfs.Sort = bidBrowser.Sort;
            sfs.RowFilter = bidBrowser.RowFilter;
            sfs.RowFilterGrid = bidBrowser.RowFilterGrid;

            // e.g. AppSubFolder "SFS", category "Walls" and name "Default" give
            // "SFS\Walls\Default".
            string appPath = Path.Combine(_appSubFolder, categoryName, serializationName);
            ApplicationData.SerializeXml(sfs, appPath);
        }

        /// <summary>
        /// Writes the same content as the overload above, but to a path handed to
        /// SerializeXmlWithPath instead of one built from category and name.
        /// </summary>
        public void Serialize(string fullPath, BidBrowserModify2 bidBrowser)
        {
            SortFilterSerialization2 sfs = new SortFilterSerialization2();

            sfs.Sort = bidBrowser.Sort;
            sfs.RowFilter = bidBrowser.RowFilter;
            sfs.RowFilterGrid = bidBrowser.RowFilterGrid;
            ApplicationData.SerializeXmlWithPath(sfs, fullPath);
        }

        /// <summary>
        /// Returns null when reading fails, after logging the error.
        /// </summary>
        public SortFilterSerialization2 Deserialize(string categoryName, string serializationName)
        {
            try
            {
                string appPath = Path.Combine(_appSubFolder, categoryName, serializationName);
                SortFilterSerialization2 sfs = ApplicationData.DeserializeXml(typeof(SortFilterSerialization2), appPath) as SortFilterSerialization2;
                return sfs;
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ",ex);
            }

            return null;
        }

        /// <summary>
        /// Passes sfsPath to the same DeserializeXml call as the overload above, without adding the
        /// subfolder or category.
        /// </summary>
        public SortFilterSerialization2 Deserialize(string sfsPath)
        {
            try
            {
                SortFilterSerialization2 sfs = ApplicationData.DeserializeXml(typeof(SortFilterSerialization2), sfsPath) as SortFilterSerialization2;
                return sfs;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }

            return null;
        }


        /// <summary>
        /// Does nothing unless exactly one category name is given; that name is then used as in
        /// SetSortAndFilter.
        /// </summary>
        public void SetSortAndFilter_scrap(ref BidBrowserModify2 bidBrowser, HashSet<string> categoryNames, string serializationName)
        {
            try
            {

                if (categoryNames.Count == 1)
                {
                    string categoryName = categoryNames.FirstOrDefault();
                    SetSortAndFilter(ref bidBrowser, categoryName, serializationName);
                }
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" SetSortAndFilter(ref BidBrowserModify2 bidBrowser, HashSet<string> categoryNames, string serializationName)  " , ex);
            }
         
        }

        
        /// <summary>
        /// When no configuration can be read, the browser keeps its current sort and filters.
        /// Otherwise all three lists are replaced before CollectUiData and SetUiData run.
        /// </summary>
        public virtual void  SetSortAndFilter(ref BidBrowserModify2 bidBrowser,  string categoryName, string serializationName)
        {
            try
            {
                SortFilterSerialization2 sfs = Deserialize(categoryName, serializationName);

                if (sfs != null)
                {
                    bidBrowser.Sort = sfs.Sort;
                    bidBrowser.RowFilter = sfs.RowFilter;
                    bidBrowser.RowFilterGrid = sfs.RowFilterGrid;
                    bidBrowser.CollectUiData();
                    bidBrowser.SetUiData();       
                }
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" SetSortAndFilter(ref BidBrowserModify2 bidBrowser, string categoryName, string serializationName)  "   , ex);
            }
        }

        /// <summary>
        /// Expects the first event object to be the clicked TreeNode, and clears the sort as well.
        /// A non-TreeNode becomes null and ends in an empty filter, while an empty Objects list
        /// throws here, outside any try.
        /// </summary>
        public void SetRowFilter(object sender, ListOfObjectsEventArgs e)
        {
            BidBrowserModify2 bidBrowser = sender as BidBrowserModify2;
            TreeNode node = e.Objects[0] as TreeNode;

            SetRowFilter(bidBrowser, node);
        }
        #endregion

        #region Rename delete 
        /// <summary>
        /// Both paths append ".xml" to the names; errors are logged.
        /// </summary>
        public void Rename(string categoryName, string oldConfigName, string configurationName)
        {
            try
            {
                string oldPath = Path.Combine(_appSubFolder, categoryName, oldConfigName + ".xml");
                string newPath = Path.Combine(_appSubFolder, categoryName, configurationName + ".xml");
                ApplicationData.RenameFile(oldPath, newPath);
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }



        /// <summary>
        /// Builds the same path as Rename and passes it to ApplicationData.GetFileName with the
        /// flag set to true; errors are logged.
        /// </summary>
        public void Delete(string categoryName, string configurationName)
        {
            try
            {
                string path = Path.Combine(_appSubFolder, categoryName, configurationName + ".xml");
                ApplicationData.GetFileName(path, true);
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }
        #endregion
    }
}
