/*
 * Saves, loads, renames and deletes the sort and row-filter settings of a UcBidData's
 * FilterAndSortControl as XML files under a subfolder, one folder per category name. A selected
 * tree node becomes a row filter by gathering the tags of that node and each of its ancestors
 * below the root. Deserialize returns a SortFilterSerialization, which SetSortAndFilter copies
 * back onto the control and then, if asked, passes through CollectUiData and SetUiData.
 * Deserialize, Rename and Delete log exceptions through DebugUtils instead of throwing, but
 * Serialize does not catch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Utilities;


namespace GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance
{
    public class SortFilterController
    {
        /// <summary>
        /// The folder that every category-based path is combined under; the "SortingFilters"
        /// initializer is always replaced, because the only constructor assigns the passed value.
        /// </summary>
        public string AppSubFolder
        {
            get { return _appSubFolder; }
            set { _appSubFolder = value; }
        } private string _appSubFolder = "SortingFilters";

        public SortFilterController(string appSubFolder)
        {
            _appSubFolder = appSubFolder;
        }

        public void SetRowFilter(UcBidData bidData, System.Windows.Forms.TreeNode node)
        {
            SetRowFilter(bidData, node, true);
        }
        /// <summary>
        /// With nodes tagged root -&gt; A -&gt; B, selecting B gives the filter pairs [B, A].
        /// Selecting the root itself gives no pairs, so the existing filter is cleared. When
        /// clearSelect is true, the sort list is also cleared.
        /// </summary>
        public void SetRowFilter(UcBidData bidData, System.Windows.Forms.TreeNode node, bool clearSelect)
        {
            try
            {
                var fields = new List<BidBrowserTreeViewTag>();
                // Fills fields from the node up to, but not including, the root. A null node
                // throws here and lands in the catch below.
                SetRowFilter(node, ref fields);
                if (fields.Count != 0)
                {
                    if (bidData.FilterAndSortControl != null)
                    {
                        bidData.FilterAndSortControl.RowFilter = 
                            DataSetUtilities.GetKeyValueList4RowFilter(fields);
                        if (clearSelect)
                        {
                            bidData.FilterAndSortControl.Sort.Clear();
                        }
                    }
                }
                else
                {
                    // An empty list means the root was selected, so the filter is removed rather
                    // than set to an empty one.
                    if (bidData.FilterAndSortControl != null && bidData.FilterAndSortControl.RowFilter != null)
                    {
                        bidData.FilterAndSortControl.RowFilter.Clear();
                    }
                    if (clearSelect && bidData.FilterAndSortControl != null && bidData.FilterAndSortControl.Sort != null)
                    {
                        bidData.FilterAndSortControl.Sort.Clear();
                    }
                }
            }
            catch
            {
                // Any failure leaves the control unfiltered, and unsorted when clearSelect is
                // true, rather than half-applied.
                if (bidData.FilterAndSortControl != null && bidData.FilterAndSortControl.RowFilter != null)
                {
                    bidData.FilterAndSortControl.RowFilter.Clear();
                }
                if (clearSelect && bidData.FilterAndSortControl != null && bidData.FilterAndSortControl.Sort != null)
                {
                    bidData.FilterAndSortControl.Sort.Clear();
                }
            }
        }
        /// <summary>
        /// Recurses upward, adding the deepest node's tag first. A Tag that is not a
        /// BidBrowserTreeViewTag is added as null. The root stops the walk and is never added.
        /// </summary>
        private void SetRowFilter(System.Windows.Forms.TreeNode node, ref List<BidBrowserTreeViewTag> fields)
        {
            if (node.Parent == null)
            {
                // We are at the root, all done.
                return;
            }
            // Get my information.
            fields.Add(node.Tag as BidBrowserTreeViewTag);
            // Then the parents.
            SetRowFilter(node.Parent, ref fields);
        }

        /// <summary>
        /// The file path is _appSubFolder/categoryName/serializationName with the name used as
        /// given; Rename and Delete, unlike this, add ".xml" to the name themselves.
        /// </summary>
        public void Serialize(string categoryName, string serializationName, UcBidData bidData)
        {
            // FilterAndSortControl must be non-null here; this overload has no null check or
            // catch, so failures reach the caller.
            var sfs = new SortFilterSerialization
            {
                Sort = bidData.FilterAndSortControl.Sort,
                RowFilter = bidData.FilterAndSortControl.RowFilter,
                RowFilterGrid = bidData.FilterAndSortControl.RowFilterGrid
            };
            var sfsPath = Path.Combine(_appSubFolder, categoryName, serializationName);

            ApplicationData.SerializeXml(sfs, sfsPath);
        }

        /// <summary>
        /// Same snapshot as the category overload, but written to an explicit path through
        /// SerializeXmlWithPath instead of under _appSubFolder.
        /// </summary>
        public void Serialize(string fullPath, UcBidData bidData)
        {
            var sfs = new SortFilterSerialization
            {
                Sort = bidData.FilterAndSortControl.Sort,
                RowFilter = bidData.FilterAndSortControl.RowFilter,
                RowFilterGrid = bidData.FilterAndSortControl.RowFilterGrid
            };
            ApplicationData.SerializeXmlWithPath(sfs, fullPath);
        }
        public bool FromSelection;

        /// <summary>
        /// Returns null when reading or casting fails, after logging. Callers must therefore check
        /// for null, as SetSortAndFilter does.
        /// </summary>
        public SortFilterSerialization Deserialize(string categoryName, string serializationName)
        {
            try
            {
                var sfsPath = Path.Combine(_appSubFolder, categoryName, serializationName);
                var sfs = ApplicationData.DeserializeXml(typeof (SortFilterSerialization), sfsPath) as SortFilterSerialization;
                return sfs;
            }
            catch
                (Exception ex)
            {
                DebugUtils.WriteLine(@" aaaa  ", ex);
            }
            return null;
        }
        /// <summary>
        /// Path-based counterpart of the category overload, with the same null-on-failure rule.
        /// </summary>
        public SortFilterSerialization Deserialize(string sfsPath)
        {
            try
            {
                var sfs = ApplicationData.DeserializeXml(typeof(SortFilterSerialization), sfsPath) as SortFilterSerialization;
                return sfs;
            }
            catch
                (Exception ex)
            {
                DebugUtils.WriteLine(@" aaaa  ", ex);
            }
            return null;
        }
        /// <summary>
        /// Scrap me.
        /// Removing requirement for just 1 category
        /// </summary>
        /// <param name="bidData"></param>
        /// <param name="categoryNames"></param>
        /// <param name="serializationName"></param>
        public void SetSortAndFilter_scrap(ref UcBidData bidData, HashSet<string> categoryNames, string serializationName)
        {
            // Acts only when exactly one category is given. Any other count, including zero, does
            // nothing.
            try
            {
                if (categoryNames.Count == 1)
                {
                    // With a single element in the set, FirstOrDefault returns that one name.
                    var categoryName = (from cn in categoryNames select cn).FirstOrDefault();
                    SetSortAndFilter(ref bidData, categoryName, serializationName);
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(@" SetSortAndFilter(ref BidBrowserModify2 bidBrowser, HashSet<string> categoryNames, string serializationName)  ", ex);
            }
        }
        /// <summary>
        /// Does nothing when no saved settings load or the control is missing. Exceptions are
        /// logged, not rethrown.
        /// </summary>
        public virtual void SetSortAndFilter(ref UcBidData bidData, string categoryName, string serializationName, Boolean applyFilter=true)
        {
            try
            {
                var sfs = Deserialize(categoryName, serializationName);
                if (sfs != null && bidData.FilterAndSortControl != null)
                {
                    bidData.FilterAndSortControl.Sort = sfs.Sort;
                    bidData.FilterAndSortControl.RowFilter = sfs.RowFilter;
                    // The saved RowFilter feeds both RowFilter and RowFilterForElements; no
                    // separate element filter is stored.
                    bidData.FilterAndSortControl.RowFilterForElements = sfs.RowFilter;
                    bidData.FilterAndSortControl.RowFilterGrid = sfs.RowFilterGrid;
                    if (applyFilter)
                    {
                        // CollectUiData runs before SetUiData, and both are skipped when
                        // applyFilter is false.
                        bidData.FilterAndSortControl.CollectUiData();
                        bidData.FilterAndSortControl.SetUiData();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(@" SetSortAndFilter(ref BidBrowserModify2 bidBrowser, string categoryName, string serializationName)  ", ex);
            }
        }
        /// <summary>
        /// Loads the saved sort and filters onto the control without the UI refresh step of
        /// SetSortAndFilter.
        /// </summary>
        public virtual void GetSortAndFilter(ref UcBidData bidData, string categoryName, string serializationName)
        {
            SetSortAndFilter(ref bidData, categoryName, serializationName, false);
        }

        /// <summary>
        /// Event adapter: expects the sender to be a UcBidData and e.Objects[0] to be the selected
        /// TreeNode. It always clears the sort, and an empty Objects list throws here, outside any
        /// catch.
        /// </summary>
        public void SetRowFilter(object sender, Common.EventHandlers.ListOfObjectsEventArgs e)
        {
            var bidData = sender as UcBidData;
            var node = e.Objects[0] as System.Windows.Forms.TreeNode;
            SetRowFilter(bidData, node);
        }
        
        /// <summary>
        /// Rename existing row filter
        /// </summary>
        /// <param name="categoryName"></param>
        /// <param name="oldConfigName"></param>
        /// <param name="configurationName"></param>
        public void Rename(string categoryName, string oldConfigName, string configurationName)
        {
            try
            {
                // Both old and new names get ".xml" appended, so callers pass bare configuration
                // names.
                var sfsPath = Path.Combine(_appSubFolder, categoryName, $@"{oldConfigName}.xml"); ;

                var newSfsPath = Path.Combine(_appSubFolder, categoryName, $@"{configurationName}.xml");
                ApplicationData.RenameFile(sfsPath, newSfsPath);
            }
            catch
                (Exception ex)
            {
                DebugUtils.WriteLine(@" aaaa  ", ex);
            }
        }
        /// <summary>
        /// Delete.
        /// </summary>
        /// <param name="categoryName"></param>
        /// <param name="configurationName"></param>
        public void Delete(string categoryName, string configurationName)
        {
            try
            {
                var sfsPath = Path.Combine(_appSubFolder, categoryName, $@"{configurationName}.xml"); ;
                // Passes the built ".xml" path with true to ApplicationData.GetFileName; errors
                // are only logged.
                ApplicationData.GetFileName(sfsPath, true);
            }
            catch
                (Exception ex)
            {
                DebugUtils.WriteLine(@" aaaa  ", ex);
            }
        }
    }
    /// <summary>
    /// Public fields with a parameterless constructor make up the shape that SerializeXml writes
    /// and DeserializeXml reads back.
    /// </summary>
    public class SortFilterSerialization
    {
        public List<string> Sort;
        public List<ElementExtentions.StorageClasses.KeyValue> RowFilter;
        public List<ElementExtentions.StorageClasses.KeyValue> RowFilterGrid;

        public SortFilterSerialization()
        {
        }

        /// <summary>
        /// Every RowFilter pair must match by exact string equality; an empty RowFilter accepts any
        /// element. For example, pairs {Level, "L1"} and {Type, "Wall"} against an element with
        /// Level "L1" and Type "Door" return false at the second pair.
        /// </summary>
        public bool CheckElement(ElementInfoCS elementInfoA)
        {
            try
            {
                foreach (var keyValue in RowFilter)
                {
                    var propertyValue = ElementInfoCS.GetValueString(elementInfoA, keyValue.Key, null);

                    if (propertyValue != keyValue.Value)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
                (Exception ex)
            {
                DebugUtils.WriteLine(@" aaaa  ", ex);
            }
            // Reached only after an exception, such as a null RowFilter, so failures count as a
            // non-match.
            return false;
        }
    }
}
