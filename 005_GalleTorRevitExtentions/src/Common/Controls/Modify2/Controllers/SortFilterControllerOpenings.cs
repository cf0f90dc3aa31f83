/*
 * Turns a selected tree node into a row filter for the browser grid, and stores, restores, renames
 * and deletes named sort-and-filter settings as XML under a per-application subfolder. A node's
 * filter is built from the tags on its path up to, but not including, the root, so selecting the
 * root clears the filter. Stored settings live at subfolder, category and configuration name, and
 * restoring copies them onto the browser before it re-reads and reapplies its UI state. Load,
 * restore, rename and delete failures are logged through DebugUtils, while saving has no handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes;
using GalleTor.Revit.Extentions.Common.EventHandlers;
using GalleTor.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System.Linq;
using System.Xml.Serialization;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.ElementUtils;
using Ac.Mui;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.Common.EventHandlers;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.UI;
using System.IO;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.Common.Controls.Modify3.Classes;
using Autodesk.Revit.DB;
using GalleTor.Utilities;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    public class SortFilterControllerOpenings
    {
        public bool FromSelection = false;
        /// <summary>
        /// First segment of every configuration path; the constructor replaces it.
        /// </summary>
        private string _appSubFolder = "SFS";
        public SortFilterControllerOpenings(string appSubFolder)
        {
            _appSubFolder = appSubFolder;
        }
        /// <summary>
        /// Overload that also clears the sort.
        /// </summary>
        public void SetRowFilter(BidBrowserModify2 bidBrowser, TreeNode node)
        {
            SetRowFilter(bidBrowser, node, true);
        }
        /// <summary>
        /// Collects tags from node upward and builds the filter from them when there is at least
        /// one; a Walls node under L1 under the root yields the Walls and L1 tags in that order. A
        /// root node yields none, and that case, like any exception, ends with the filter cleared.
        /// clearSelect decides whether the sort is cleared in both outcomes.
        /// </summary>
        public void SetRowFilter(BidBrowserModify2 bidBrowser, TreeNode node, bool clearSelect)
        {
            try
            {
                List<TreeViewTag> tags = new List<TreeViewTag>();
                SetRowFilter(node, ref tags);

                if (tags.Count > 0)
                {
                    bidBrowser.RowFilter = DataSetUtilities.GetKeyValueList4RowFilter(tags);
                    if (clearSelect)
                    {
                        bidBrowser.Sort.Clear();
                    }
                    return;
                }
            }
            catch
            {
            }
            bidBrowser.RowFilter.Clear();
            if (clearSelect)
            {
                bidBrowser.Sort.Clear();
            }
        }
        /// <summary>
        /// Recursion stops at a node without a parent, so the root's tag is never collected.
        /// </summary>
        private void SetRowFilter(TreeNode node, ref List<TreeViewTag> fields)
        {
            if (node.Parent == null) return;

            fields.Add(node.Tag as TreeViewTag);

            SetRowFilter(node.Parent, ref fields);
        }

        /// <summary>
        /// Writes the browser's sort, row filter and grid filter to the XML file at subfolder,
        /// category and name; exceptions reach the caller.
        /// </summary>
        public void Serialize(string categoryName, string serializationName, BidBrowserModify2 bidBrowser)
        {
            var sortAndFilter = new SortFilterSerialization2();

            sortAndFilter.Sort = bidBrowser.Sort;
            sortAndFilter.RowFilter = bidBrowser.RowFilter;
            sortAndFilter.RowFilterGrid = bidBrowser.RowFilterGrid;

            var configurationPath = Path.Combine(_appSubFolder, categoryName, serializationName);

            ApplicationData.SerializeXml(sortAndFilter, configurationPath);
        }
        /// <summary>
        /// Returns null after logging when reading fails, and the as cast also yields null when the
        /// file holds another type.
        /// </summary>
        public SortFilterSerialization2 Deserialize(string categoryName, string serializationName)
        {
            try
            {
                string configurationPath = Path.Combine(_appSubFolder, categoryName, serializationName);

                var sortAndFilter = ApplicationData.DeserializeXml(typeof(SortFilterSerialization2), configurationPath) as SortFilterSerialization2;

                return sortAndFilter;
            }
            catch (Exception exc)
            {
                DebugUtils.WriteLine(" aaaa  ", exc);
            }

            return null;
        }

        /// <summary>
        /// Restores only when exactly one category is given; an empty set, or two or more
        /// categories, leave the browser unchanged.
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
            catch (Exception exc)
            {
                DebugUtils.WriteLine(" SetSortAndFilter(ref BidBrowserModify2 bidBrowser, HashSet<string> categoryNames, string serializationName)  ", exc);
            }
        }
        /// <summary>
        /// The stored values are assigned before CollectUiData and SetUiData so both calls work on
        /// the restored settings; when nothing was loaded, the browser stays as it was.
        /// </summary>
        public void SetSortAndFilter(ref BidBrowserModify2 bidBrowser, string categoryName, string serializationName)
        {
            try
            {
                var sortAndFilter = Deserialize(categoryName, serializationName);

                if (sortAndFilter != null)
                {
                    bidBrowser.Sort = sortAndFilter.Sort;
                    bidBrowser.RowFilter = sortAndFilter.RowFilter;
                    bidBrowser.RowFilterGrid = sortAndFilter.RowFilterGrid;

                    bidBrowser.CollectUiData();
                    bidBrowser.SetUiData();
                }
            }
            catch (Exception exc)
            {
                DebugUtils.WriteLine(" SetSortAndFilter(ref BidBrowserModify2 bidBrowser, string categoryName, string serializationName)  ", exc);
            }
        }

        /// <summary>
        /// Event-handler form: only the first object of the event is used as the node, and the sort
        /// is cleared.
        /// </summary>
        public void SetRowFilter(object sender, ListOfObjectsEventArgs e)
        {
            BidBrowserModify2 bidBrowser = sender as BidBrowserModify2;

            TreeNode node = e.Objects[0] as TreeNode;

            SetRowFilter(bidBrowser, node);
        }

        /// <summary>
        /// Configuration names arrive without an extension, and .xml is appended to both; errors
        /// are logged, not thrown.
        /// </summary>
        public void Rename(string categoryName, string oldConfigName, string configurationName)
        {
            try
            {
                string srcPath = Path.Combine(_appSubFolder, categoryName, oldConfigName + ".xml");
                string desPath = Path.Combine(_appSubFolder, categoryName, configurationName + ".xml");

                ApplicationData.RenameFile(srcPath, desPath);
            }
            catch (Exception exc)
            {
                DebugUtils.WriteLine(" aaaa  ", exc);
            }
        }
        /// <summary>
        /// Builds the same .xml path as Rename and hands it to ApplicationData with true; errors
        /// are logged.
        /// </summary>
        public void Delete(string categoryName, string configurationName)
        {
            try
            {
                string srcPath = Path.Combine(_appSubFolder, categoryName, configurationName + ".xml");

                ApplicationData.GetFileName(srcPath, true);
            }
            catch (Exception exc)
            {
                DebugUtils.WriteLine(" aaaa  ", exc);
            }
        }

    }
}
