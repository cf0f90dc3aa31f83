/*
 * Groups Revit element records into a WinForms tree and tests records against the
 * ElementFilterInfo filters stored on the tree's nodes. FormFilterList turns an ordered list of
 * caption keys into a linked chain of GroupingNodeInfo. FormFilterTree walks each record down that
 * chain: it fills blank fields through the record's Set* methods, creates or reuses one child node
 * per distinct value, and tags each node with a filter that holds the values of that node and of
 * every node above it. When base filters are given, each new node's filter is merged with them by
 * ExtendFilters, which combines filters property by property through reflection. MatchElement and
 * FilterElementMatch then test a record against one filter or against any of a list; an empty
 * filter field matches anything, and a set Id replaces every other test.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GalleTor.ElementExtentions;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace GalleTor.Revit.Extentions
{
    namespace ElementsFilter
    {
        /// <summary>
        /// Stateless helper: every member shown is static, and the only shared value is the
        /// placeholder below.
        /// </summary>
        public class ElementFilter
        {
            /// <summary>
            /// Placeholder written into blank record fields, node captions and filter fields.
            /// NullToEmptyDataString also maps null to it, so a null record field and a placeholder
            /// in a filter compare as equal.
            /// </summary>
            public static string emptyDataString = GlobalConstants.emptyDataString;

            #region Для строитния дерева фильтров

            //представление списка элементов в виде дерева группировок
            //перечень попорядку всех фильтров
            public static void FormFilterTree(TreeNode rootNode, GroupingNodeInfo filterNode, IEnumerable<ElementInfoCS> catalog, HashSet<ElementFilterInfo> baseFilters )
            {
                // The tree is rebuilt from scratch on each call, so nodes from an earlier grouping
                // are dropped before anything is added.
                rootNode.Nodes.Clear();
                // With no grouping chain the root is left empty, with no nodes at all.
                if (filterNode == null) return;
                foreach (var f in catalog)
                {
                    // Each record is inserted on its own. Because every insert goes through the
                    // same root, records that share a value at a level end up under one shared
                    // node rather than duplicates.
                    FormFilterTree(f, filterNode, ref rootNode, baseFilters);
                }
            }

            /// <summary>
            /// Inserts one record under treeNode at the level that nodeInfo describes, then
            /// recurses with the chosen child and nodeInfo.NextLevelInfo. Example with the chain
            /// Level then Category, and a record with Level "L1" and Category "Walls": the root
            /// gets child "L1" tagged {Level=L1}, and "L1" gets child "Walls" tagged {Level=L1,
            /// Category=Walls}.
            /// </summary>
            public static void FormFilterTree(ElementInfoCS elementInfo, GroupingNodeInfo nodeInfo, ref TreeNode treeNode, IEnumerable<ElementFilterInfo> baseFilters)
            {
                ElementFilterInfo selectedFilter = null;
                // A root without a Tag starts from an empty filter. Every deeper node was tagged
                // by an earlier level, so its filter is what this level builds on.
                if (treeNode.Tag == null)
                {
                    selectedFilter = new ElementFilterInfo();
                }
                else
                {
                    selectedFilter = treeNode.Tag as ElementFilterInfo;
                }
                // This map holds at most one entry per call, keyed by the value that becomes the
                // child node's name and text.
                Dictionary<string, ElementFilterInfo> newFilters = new Dictionary<string, ElementFilterInfo>();


                string filterValue = null;
                // The child's filter is produced by Clone from the parent's filter, so it carries
                // every ancestor level's value before this level adds its own field.
                var newFilter = selectedFilter.Clone();

                // The caption key picks which record field supplies the grouping value and which
                // filter field receives it. Every named case but the Id case follows the same
                // load, default and assign pattern.
                switch (nodeInfo.filterTypeString)
                {
                    case "globalCaptionDocument":
                        // Fields are loaded lazily: the Set* call runs only when the field is
                        // blank. If the field is still blank afterwards, it is overwritten with
                        // the placeholder on the record itself, so later grouping and matching see
                        // the placeholder instead of a blank.
                        if (String.IsNullOrWhiteSpace(elementInfo.Document))
                        {
                            elementInfo.SetDocument();
                            if (String.IsNullOrWhiteSpace(elementInfo.Document))
                            {
                                elementInfo.Document = emptyDataString;
                            }
                        }
                        // A null or empty field maps to the placeholder, so the node caption and
                        // the filter field receive the same string.
                        if (!string.IsNullOrEmpty(elementInfo.Document))
                            filterValue = elementInfo.Document;
                        else filterValue = emptyDataString;
                        // Only the field for this level is set; the other fields keep whatever
                        // came from the parent's filter.
                        newFilter.Document = filterValue;
                        break;
                    case "globalCaptionPhase":
                        // Same lazy load and placeholder pattern as the Document case, applied to
                        // Phase through SetPhase.
                        if (String.IsNullOrWhiteSpace(elementInfo.Phase))
                            if (String.IsNullOrWhiteSpace(elementInfo.Phase))
                            {
                                elementInfo.SetPhase();
                                if (String.IsNullOrWhiteSpace(elementInfo.Phase))
                                {
                                    elementInfo.Phase = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.Phase))
                            filterValue = elementInfo.Phase;
                        else filterValue = emptyDataString;
                        newFilter.Phase = filterValue;
                        break;
                    case "globalCaptionLevel":
                        // Level follows the same pattern, loaded through SetLevel.
                        if (String.IsNullOrWhiteSpace(elementInfo.Level))
                            if (String.IsNullOrWhiteSpace(elementInfo.Level))
                            {
                                elementInfo.SetLevel();
                                if (String.IsNullOrWhiteSpace(elementInfo.Level))
                                {
                                    elementInfo.Level = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.Level))
                            filterValue = elementInfo.Level;
                        else filterValue = emptyDataString;
                        newFilter.Level = filterValue;
                        break;
                    case "globalCaptionDepartment":
                        // Department is loaded through SetRoom, the same call that the RoomName
                        // and RoomNumber cases make.
                        if (String.IsNullOrWhiteSpace(elementInfo.Department))
                            if (String.IsNullOrWhiteSpace(elementInfo.Department))
                            {
                                elementInfo.SetRoom();
                                if (String.IsNullOrWhiteSpace(elementInfo.Department))
                                {
                                    elementInfo.Department = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.Department))
                            filterValue = elementInfo.Department;
                        else filterValue = emptyDataString;
                        newFilter.Department = filterValue;
                        break;
                    case "globalCaptionRoomName":
                        // RoomName shares the SetRoom call with Department and RoomNumber.
                        if (String.IsNullOrWhiteSpace(elementInfo.RoomName))
                            if (String.IsNullOrWhiteSpace(elementInfo.RoomName))
                            {
                                elementInfo.SetRoom();
                                if (String.IsNullOrWhiteSpace(elementInfo.RoomName))
                                {
                                    elementInfo.RoomName = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.RoomName))
                            filterValue = elementInfo.RoomName;
                        else filterValue = emptyDataString;
                        newFilter.RoomName = filterValue;
                        break;
                    case "globalCaptionCategory":
                        // Category is loaded through SetCategory when it is blank.
                        if (String.IsNullOrWhiteSpace(elementInfo.Category))
                            if (String.IsNullOrWhiteSpace(elementInfo.Category))
                            {
                                elementInfo.SetCategory();
                                if (String.IsNullOrWhiteSpace(elementInfo.Category))
                                {
                                    elementInfo.Category = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.Category))
                            filterValue = elementInfo.Category;
                        else filterValue = emptyDataString;
                        newFilter.Category = filterValue;
                        break;
                    case "globalCaptionFamily":
                        // Family is loaded through SetFamily, which the Type case also calls.
                        if (String.IsNullOrWhiteSpace(elementInfo.Family))
                            if (String.IsNullOrWhiteSpace(elementInfo.Family))
                            {
                                elementInfo.SetFamily();
                                if (String.IsNullOrWhiteSpace(elementInfo.Family))
                                {
                                    elementInfo.Family = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.Family))
                            filterValue = elementInfo.Family;
                        else filterValue = emptyDataString;
                        newFilter.Family = filterValue;
                        break;
                    case "globalCaptionType":
                        // Type is loaded through SetFamily, the same call that the Family case
                        // makes.
                        if (String.IsNullOrWhiteSpace(elementInfo.Type))
                            if (String.IsNullOrWhiteSpace(elementInfo.Type))
                            {
                                elementInfo.SetFamily();
                                if (String.IsNullOrWhiteSpace(elementInfo.Type))
                                {
                                    elementInfo.Type = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.Type))
                            filterValue = elementInfo.Type;
                        else filterValue = emptyDataString;
                        newFilter.Type = filterValue;
                        break;
                    case "globalCaptionSpaceName":
                        // SpaceName is loaded through SetSpace, which the SpaceNumber and ZoneName
                        // cases also call.
                        if (String.IsNullOrWhiteSpace(elementInfo.SpaceName))
                            if (String.IsNullOrWhiteSpace(elementInfo.SpaceName))
                            {
                                elementInfo.SetSpace();
                                if (String.IsNullOrWhiteSpace(elementInfo.SpaceName))
                                {
                                    elementInfo.SpaceName = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.SpaceName))
                            filterValue = elementInfo.SpaceName;
                        else filterValue = emptyDataString;
                        newFilter.SpaceName = filterValue;
                        break;
                    case "globalCaptionSpaceNumber":
                        // SpaceNumber shares the SetSpace call with SpaceName and ZoneName.
                        if (String.IsNullOrWhiteSpace(elementInfo.SpaceNumber))
                            if (String.IsNullOrWhiteSpace(elementInfo.SpaceNumber))
                            {
                                elementInfo.SetSpace();
                                if (String.IsNullOrWhiteSpace(elementInfo.SpaceNumber))
                                {
                                    elementInfo.SpaceNumber = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.SpaceNumber))
                            filterValue = elementInfo.SpaceNumber;
                        else filterValue = emptyDataString;
                        newFilter.SpaceNumber = filterValue;
                        break;
                    case "globalCaptionRoomNumber":
                        // RoomNumber shares the SetRoom call with Department and RoomName.
                        if (String.IsNullOrWhiteSpace(elementInfo.RoomNumber))
                            if (String.IsNullOrWhiteSpace(elementInfo.RoomNumber))
                            {
                                elementInfo.SetRoom();
                                if (String.IsNullOrWhiteSpace(elementInfo.RoomNumber))
                                {
                                    elementInfo.RoomNumber = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.RoomNumber))
                            filterValue = elementInfo.RoomNumber;
                        else filterValue = emptyDataString;
                        newFilter.RoomNumber = filterValue;
                        break;
                    case "globalCaptionZoneName":
                        // ZoneName is loaded through SetSpace, like the two space fields above.
                        if (String.IsNullOrWhiteSpace(elementInfo.ZoneName))
                            if (String.IsNullOrWhiteSpace(elementInfo.ZoneName))
                            {
                                elementInfo.SetSpace();
                                if (String.IsNullOrWhiteSpace(elementInfo.ZoneName))
                                {
                                    elementInfo.ZoneName = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.ZoneName))
                            filterValue = elementInfo.ZoneName;
                        else filterValue = emptyDataString;
                        newFilter.ZoneName = filterValue;
                        break;
                    case "globalCaptionFunctionality":
                        // Functionality is loaded through SetFuncionality, called by its name as
                        // it stands.
                        if (String.IsNullOrWhiteSpace(elementInfo.Functionality))
                            if (String.IsNullOrWhiteSpace(elementInfo.Functionality))
                            {
                                elementInfo.SetFuncionality();
                                if (String.IsNullOrWhiteSpace(elementInfo.Functionality))
                                {
                                    elementInfo.Functionality = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.Functionality))
                            filterValue = elementInfo.Functionality;
                        else filterValue = emptyDataString;
                        newFilter.Functionality = filterValue;
                        break;
                    case "globalCaptionHostType":
                        // HostType is loaded through SetHostInfo, which the HostFamily, HostID and
                        // HostMark cases also call.
                        if (String.IsNullOrWhiteSpace(elementInfo.HostType))
                            if (String.IsNullOrWhiteSpace(elementInfo.HostType))
                            {
                                elementInfo.SetHostInfo();
                                if (String.IsNullOrWhiteSpace(elementInfo.HostType))
                                {
                                    elementInfo.HostType = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.HostType))
                            filterValue = elementInfo.HostType;
                        else filterValue = emptyDataString;
                        newFilter.HostType = filterValue;
                        break;
                    case "globalCaptionHostFamily":
                        // HostFamily shares the SetHostInfo call with the other host fields.
                        if (String.IsNullOrWhiteSpace(elementInfo.HostFamily))
                            if (String.IsNullOrWhiteSpace(elementInfo.HostFamily))
                            {
                                elementInfo.SetHostInfo();
                                if (String.IsNullOrWhiteSpace(elementInfo.HostFamily))
                                {
                                    elementInfo.HostFamily = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.HostFamily))
                            filterValue = elementInfo.HostFamily;
                        else filterValue = emptyDataString;
                        newFilter.HostFamily = filterValue;
                        break;
                    case "globalCaptionMark":
                        // Mark is loaded through SetMark when it is blank.
                        if (String.IsNullOrWhiteSpace(elementInfo.Mark))
                            if (String.IsNullOrWhiteSpace(elementInfo.Mark))
                            {
                                elementInfo.SetMark();
                                if (String.IsNullOrWhiteSpace(elementInfo.Mark))
                                {
                                    elementInfo.Mark = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.Mark))
                            filterValue = elementInfo.Mark;
                        else filterValue = emptyDataString;
                        newFilter.Mark = filterValue;
                        break;
                    case "globalCaptionSystemType":
                        // SystemType is loaded through SetSystemType when it is blank.
                        if (String.IsNullOrWhiteSpace(elementInfo.SystemType))
                            if (String.IsNullOrWhiteSpace(elementInfo.SystemType))
                            {
                                elementInfo.SetSystemType();
                                if (String.IsNullOrWhiteSpace(elementInfo.SystemType))
                                {
                                    elementInfo.SystemType = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.SystemType))
                            filterValue = elementInfo.SystemType;
                        else filterValue = emptyDataString;
                        newFilter.SystemType = filterValue;
                        break;
                    case "globalCaptionSystemName":
                        // SystemName is loaded through SetSystemName when it is blank.
                        if (String.IsNullOrWhiteSpace(elementInfo.SystemName))
                            if (String.IsNullOrWhiteSpace(elementInfo.SystemName))
                            {
                                elementInfo.SetSystemName();
                                if (String.IsNullOrWhiteSpace(elementInfo.SystemName))
                                {
                                    elementInfo.SystemName = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.SystemName))
                            filterValue = elementInfo.SystemName;
                        else filterValue = emptyDataString;
                        newFilter.SystemName = filterValue;
                        break;
                    case "globalCaptionHostID":
                        // HostID shares the SetHostInfo call with the other host fields.
                        if (String.IsNullOrWhiteSpace(elementInfo.HostID))
                            if (String.IsNullOrWhiteSpace(elementInfo.HostID))
                            {
                                elementInfo.SetHostInfo();
                                if (String.IsNullOrWhiteSpace(elementInfo.HostID))
                                {
                                    elementInfo.HostID = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.HostID))
                            filterValue = elementInfo.HostID;
                        else filterValue = emptyDataString;
                        newFilter.HostID = filterValue;
                        break;
                    case "globalCaptionHostMark":
                        // HostMark shares the SetHostInfo call with the other host fields.
                        if (String.IsNullOrWhiteSpace(elementInfo.HostMark))
                            if (String.IsNullOrWhiteSpace(elementInfo.HostMark))
                            {
                                elementInfo.SetHostInfo();
                                if (String.IsNullOrWhiteSpace(elementInfo.HostMark))
                                {
                                    elementInfo.HostMark = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.HostMark))
                            filterValue = elementInfo.HostMark;
                        else filterValue = emptyDataString;
                        newFilter.HostMark = filterValue;
                        break;
                    case "globalCaptionBID_Keynote":
                        // BID_Keynote is loaded through SetBid_KeyNote when it is blank.
                        if (String.IsNullOrWhiteSpace(elementInfo.BID_Keynote))
                            if (String.IsNullOrWhiteSpace(elementInfo.BID_Keynote))
                            {
                                elementInfo.SetBid_KeyNote();
                                if (String.IsNullOrWhiteSpace(elementInfo.BID_Keynote))
                                {
                                    elementInfo.BID_Keynote = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.BID_Keynote))
                            filterValue = elementInfo.BID_Keynote;
                        else filterValue = emptyDataString;
                        newFilter.BID_Keynote = filterValue;
                        break;
                    case "globalCaptionBID_Phase":
                        // BID_Phase is loaded through SetBid_Phase when it is blank.
                        if (String.IsNullOrWhiteSpace(elementInfo.BID_Phase))
                            if (String.IsNullOrWhiteSpace(elementInfo.BID_Phase))
                            {
                                elementInfo.SetBid_Phase();
                                if (String.IsNullOrWhiteSpace(elementInfo.BID_Phase))
                                {
                                    elementInfo.BID_Phase = emptyDataString;
                                }
                            }
                        if (!string.IsNullOrEmpty(elementInfo.BID_Phase))
                            filterValue = elementInfo.BID_Phase;
                        else filterValue = emptyDataString;
                        newFilter.BID_Phase = filterValue;
                        break;

                    case "globalCaptionId":
                        // The Id level has no lazy load and no placeholder. It reads the Revit
                        // ElementId's integer value from the wrapped Element, so each element gets
                        // its own node. For example, element 12345 becomes a node named "12345".
                        int rucElemId = elementInfo.Element.Id.IntegerValue;
                        filterValue = rucElemId.ToString();
                        newFilter.Id = filterValue;
                        break;
                    default:
                        break;
                }
                // Guards the add so that the single value is stored only once.
                if (!newFilters.ContainsKey(filterValue))
                {
                    newFilters.Add(filterValue, newFilter);
                }

                // At most one key is present, so this body runs once per call.
                foreach (var nextLevelFilterName in newFilters.Keys)
                {
                    TreeNode newNode = null;

                    // A child is looked up by name under this parent. A value already seen under
                    // this parent reuses that node, so grouping is per parent: the same value
                    // under two different parents makes two nodes.
                    if (!treeNode.ContainsChild(nextLevelFilterName))
                    {
                        newNode = new TreeNode(nextLevelFilterName);
                        // Name is set to the same string that ContainsChild and GetChildren are
                        // later given, as well as to the visible text.
                        newNode.Name = nextLevelFilterName;
                        // Base filters are merged only when at least one is present. A null or
                        // empty set leaves the node's own filter unchanged.
                        if (baseFilters != null && baseFilters.Count()>0)
                        {
                            // If the base filters yield several combinations, the node keeps its
                            // own filter. If they yield none, because the node's value conflicts
                            // with every base filter, Single throws.
                            var extendedFilters = ExtendFilters(new[] { newFilters[nextLevelFilterName] }, baseFilters).ToList();
                            // When exactly one merged combination exists, it replaces the node's
                            // filter. Children then get their filter from this merged Tag through
                            // Clone and inherit the base-filter fields too.
                            newNode.Tag = extendedFilters.Count > 1 ? newFilters[nextLevelFilterName] : extendedFilters.Single();
                        }
                        else
                        {
                            // With no base filters, the Tag is the parent's filter plus this
                            // level's value.
                            newNode.Tag = newFilters[nextLevelFilterName];
                        }                        
                        treeNode.Nodes.Add
                            (
                            newNode
                            );
                    }
                    else
                    {
                        // An existing node keeps the Tag it received when the first record created
                        // it; later records with the same value do not change it.
                        newNode = treeNode.GetChildren(nextLevelFilterName).First();
                    }

                    // Recursion stops at the end of the chain, so leaves sit at the depth of the
                    // last caption key.
                    if (nodeInfo.NextLevelInfo != null)
                    {
                        // newNode is passed as the parent for the next level, so the next child's
                        // filter is built from newNode's Tag.
                        FormFilterTree(elementInfo, nodeInfo.NextLevelInfo, ref newNode, baseFilters);
                    }
                }
            }
            #endregion
            #region Вспомогательные методы для работы с фильтрами и деревьями фильтров
            /// <summary>
            /// Вспомогательный метод, опрделяющий подходит ли DS фильтру.
            /// </summary>
            /// <param name="elementInfo">Информация об элементе.</param>
            /// <param name="filter">filter to match.</param>
            public static bool MatchElement(ElementInfoCS elementInfo, ElementFilterInfo filter)
            {
                // result is never changed, so reaching the end of the field checks yields true.
                bool result = true;
                try
                {
                    // A filter with an Id matches by Id alone; every other field in it is ignored.
                    if (!string.IsNullOrEmpty(filter.Id))
                    {
                        // The record's Id is compared as text with the filter's Id string.
                        if (elementInfo.Id.ToString() != filter.Id) return false;
                        else return true;
                    }
                    else
                    {
                        // Each check passes when the filter field is null or empty. Otherwise a
                        // null record field becomes the placeholder before comparing. Example:
                        // filter Level "L1" with record Level null compares placeholder to "L1"
                        // and rejects; filter Level empty accepts any Level.
                        if (!CompareValueWithFilter(elementInfo.Document,filter.Document)) return false;
                        if (!CompareValueWithFilter(elementInfo.Category,filter.Category)) return false;
                        if (!CompareValueWithFilter(elementInfo.Department,filter.Department)) return false;
                        if (!CompareValueWithFilter(elementInfo.Family,filter.Family)) return false;
                        if (!CompareValueWithFilter(elementInfo.SpaceName,filter.SpaceName)) return false;
                        if (!CompareValueWithFilter(elementInfo.SpaceNumber,filter.SpaceNumber)) return false;
                        if (!CompareValueWithFilter(elementInfo.Type,filter.Type)) return false;
                        if (!CompareValueWithFilter(elementInfo.Level,filter.Level)) return false;
                        if (!CompareValueWithFilter(elementInfo.Phase,filter.Phase)) return false;
                        if (!CompareValueWithFilter(elementInfo.RoomName,filter.RoomName)) return false;
                        if (!CompareValueWithFilter(elementInfo.RoomNumber,filter.RoomNumber)) return false;
                        if (!CompareValueWithFilter(elementInfo.ZoneName,filter.ZoneName)) return false;
                        if (!CompareValueWithFilter(elementInfo.Functionality,filter.Functionality)) return false;
                        if (!CompareValueWithFilter(elementInfo.HostFamily,filter.HostFamily)) return false;
                        if (!CompareValueWithFilter(elementInfo.HostType,filter.HostType)) return false;
                        if (!CompareValueWithFilter(elementInfo.Mark,filter.Mark)) return false;
                        if (!CompareValueWithFilter(elementInfo.SystemType,filter.SystemType)) return false;
                        if (!CompareValueWithFilter(elementInfo.SystemName,filter.SystemName)) return false;
                        if (!CompareValueWithFilter(elementInfo.HostID, filter.HostID)) return false;
                        if (!CompareValueWithFilter(elementInfo.HostMark, filter.HostMark)) return false;
                        if (!CompareValueWithFilter(elementInfo.BID_Keynote, filter.BID_Keynote)) return false;
                        if (!CompareValueWithFilter(elementInfo.BID_Phase, filter.BID_Phase)) return false;
                        // Reached only when every listed field passed, including Document, which
                        // FilterElementMatch does not check.
                        return result;
                    }
                }
                catch
                {
                    // Any exception counts as no match. For example, a null filter throws when
                    // filter.Id is read and ends here, returning false.
                    return false;
                }
            }

            /// <summary>
            /// Any-of test: the record matches if at least one filter accepts it. A null list
            /// accepts every record, but an empty list accepts none, because the loop never sets
            /// matches.
            /// </summary>
            public static bool MatchElement(ElementInfoCS elementInfo, IEnumerable<ElementFilterInfo> filters)
            {
                bool matches = false;
                if (filters != null)
                {
                    foreach (ElementFilterInfo f in filters)
                    {
                        if (MatchElement(elementInfo, f))
                        {
                            matches = true;
                            break;
                        }
                    }
                }
                else
                {
                    matches = true;                    
                }
                return matches;
            }

            /// <summary>
            /// Same rules as MatchElement (Id first, then empty fields match anything), except that
            /// Document is not compared, so filters that differ only in Document give the same
            /// answer here.
            /// </summary>
            public static bool FilterElementMatch(ElementInfoCS elementInfo, ElementFilterInfo filter)
            {
                bool result = false;
                try 
                {
                    if (!string.IsNullOrEmpty(filter.Id))
                    {
                        if (elementInfo.Id.ToString() != filter.Id) return false;
                        else return true;
                    }
                    else
                    {
                        // The && chain stops at the first field that fails, so later fields are
                        // not compared.
                        if (
                            CompareValueWithFilter(elementInfo.Category, filter.Category)
                            && CompareValueWithFilter(elementInfo.Department, filter.Department)
                            && CompareValueWithFilter(elementInfo.Family, filter.Family)
                            && CompareValueWithFilter(elementInfo.SpaceName, filter.SpaceName)
                            && CompareValueWithFilter(elementInfo.SpaceNumber, filter.SpaceNumber)
                            && CompareValueWithFilter(elementInfo.Type, filter.Type)
                            && CompareValueWithFilter(elementInfo.Level, filter.Level)
                            && CompareValueWithFilter(elementInfo.Phase, filter.Phase)
                            && CompareValueWithFilter(elementInfo.RoomName, filter.RoomName)
                            && CompareValueWithFilter(elementInfo.RoomNumber, filter.RoomNumber)
                            && CompareValueWithFilter(elementInfo.ZoneName, filter.ZoneName)
                            && CompareValueWithFilter(elementInfo.Functionality, filter.Functionality)
                            && CompareValueWithFilter(elementInfo.HostFamily, filter.HostFamily)
                            && CompareValueWithFilter(elementInfo.HostType, filter.HostType)
                            && CompareValueWithFilter(elementInfo.Mark, filter.Mark)
                            && CompareValueWithFilter(elementInfo.SystemType, filter.SystemType)
                            && CompareValueWithFilter(elementInfo.SystemName, filter.SystemName)
                            && CompareValueWithFilter(elementInfo.HostID, filter.HostID)
                            && CompareValueWithFilter(elementInfo.HostMark, filter.HostMark)
                            && CompareValueWithFilter(elementInfo.BID_Keynote, filter.BID_Keynote)
                            && CompareValueWithFilter(elementInfo.BID_Phase, filter.BID_Phase)
                        ) return true;
                        else return false;
                    }
                }
                catch
                {
                    // Exceptions, such as from a null filter, count as no match.
                    return false;
                }
            }

            /// <summary>
            /// Any-of test with the same edge cases as the list form of MatchElement: a null list
            /// matches everything and an empty list matches nothing.
            /// </summary>
            public static bool FilterElementMatch(ElementInfoCS elementInfo, IEnumerable<ElementFilterInfo> filters)
            {
                bool matches = false;
                if (filters!=null) 
                {
                    foreach(ElementFilterInfo f in filters)   
                    {
                        if (FilterElementMatch(elementInfo, f))
                        {
                            matches = true;
                            break;
                        }
                    }
                }
                else matches = true;
                return matches;
            }



            #endregion



            /// <summary>
            /// A null or empty filter field is a wildcard and returns true. Otherwise both sides
            /// have null mapped to the placeholder and must be equal as strings. Example: value
            /// null with filter equal to the placeholder gives true, so a record with no value
            /// matches a placeholder node.
            /// </summary>
            static bool CompareValueWithFilter(string value, string filter)
            {
                if (!string.IsNullOrEmpty(filter) && NullToEmptyDataString(value) != NullToEmptyDataString(filter))
                    return false;
                else return true;
            }

            /// <summary>
            /// Stricter form of the comparison: two nulls return false, while any other pair
            /// matches only when the sides are equal after null is mapped to the placeholder.
            /// Example: value null with filter equal to the placeholder returns true.
            /// </summary>
            static bool CompareValueWithFilterIgnoreNull(string value, string filter)
            {
                if (value == null && filter == null || NullToEmptyDataString(value) != NullToEmptyDataString(filter))
                    return false;
                else return true;
            }

            #region Методы для работы с GroupingFilter

            /// <summary>
            /// Turns the ordered caption keys into a singly linked chain, one GroupingNodeInfo per
            /// key in input order. An empty sequence returns null, which FormFilterTree treats as
            /// no grouping. A repeated key gives a repeated level.
            /// </summary>
            public static GroupingNodeInfo FormFilterList(IEnumerable<string> filterStrings)
            {
                GroupingNodeInfo rootInfo = null;
                GroupingNodeInfo currentNode = null;

                foreach (var f in filterStrings)
                {
                    // The first key becomes the root that is returned; currentNode then tracks the
                    // tail of the chain.
                    if (rootInfo == null)
                    {
                        rootInfo = new GroupingNodeInfo() { filterTypeString = f };
                        currentNode = rootInfo;
                    }
                    else
                    {
                        // Each later key is appended after the current tail, and the tail moves
                        // forward, so the keys keep their order:
                        // ["globalCaptionLevel","globalCaptionCategory"] gives Level then
                        // Category.
                        currentNode.NextLevelInfo = new GroupingNodeInfo() { filterTypeString = f };
                        currentNode = currentNode.NextLevelInfo;
                    }
                }
                return rootInfo;
            }

            #endregion

            #region Methods to create a new extended filter from base filters

            /// <summary>
            /// Builds a filter holding only the fields named in filterFields, taken from the record
            /// as it is. Unlike FormFilterTree it never calls the Set* loaders, so any field that
            /// is blank becomes the placeholder. Keys not listed in the switch are skipped, and
            /// fields not requested stay as a new ElementFilterInfo leaves them.
            /// </summary>
            public static ElementFilterInfo GetElementFilterFromElementInfo(ElementInfoCS element, IEnumerable<string> filterFields)
            {
                ElementFilterInfo result = new ElementFilterInfo();
                // One variable is reused across iterations; each case assigns it before use, so no
                // value carries over from a previous key.
                string newValue = null;
                foreach (string f in filterFields)
                {
                    switch (f)
                    {
                        case "globalCaptionDocument":
                            // A null or empty field becomes the placeholder, matching how
                            // FormFilterTree names nodes for blank values.
                            if (!string.IsNullOrEmpty(element.Document))
                                newValue = element.Document;
                            else newValue = emptyDataString;
                            result.Document = newValue;
                            break;
                        case "globalCaptionPhase":
                            if (!string.IsNullOrEmpty(element.Phase))
                                newValue = element.Phase;
                            else newValue = emptyDataString;
                            result.Phase = newValue;
                            break;
                        case "globalCaptionLevel":
                            if (!string.IsNullOrEmpty(element.Level))
                                newValue = element.Level;
                            else newValue = emptyDataString;
                            result.Level = newValue;
                            break;
                        case "globalCaptionDepartment":
                            if (!string.IsNullOrEmpty(element.Department))
                                newValue = element.Department;
                            else newValue = emptyDataString;
                            result.Department = newValue;
                            break;
                        case "globalCaptionRoomName":
                            if (!string.IsNullOrEmpty(element.RoomName))
                                newValue = element.RoomName;
                            else newValue = emptyDataString;
                            result.RoomName = newValue;
                            break;
                        case "globalCaptionCategory":
                            if (!string.IsNullOrEmpty(element.Category))
                                newValue = element.Category;
                            else newValue = emptyDataString;
                            result.Category = newValue;
                            break;
                        case "globalCaptionFamily":
                            if (!string.IsNullOrEmpty(element.Family))
                                newValue = element.Family;
                            else newValue = emptyDataString;
                            result.Family = newValue;
                            break;
                        case "globalCaptionType":
                            if (!string.IsNullOrEmpty(element.Type))
                                newValue = element.Type;
                            else newValue = emptyDataString;
                            result.Type = newValue;
                            break;
                        case "globalCaptionSpaceName":
                            if (!string.IsNullOrEmpty(element.SpaceName))
                                newValue = element.SpaceName;
                            else newValue = emptyDataString;
                            result.SpaceName = newValue;
                            break;
                        case "globalCaptionSpaceNumber":
                            if (!string.IsNullOrEmpty(element.SpaceNumber))
                                newValue = element.SpaceNumber;
                            else newValue = emptyDataString;
                            result.SpaceNumber = newValue;
                            break;
                        case "globalCaptionRoomNumber":
                            if (!string.IsNullOrEmpty(element.RoomNumber))
                                newValue = element.RoomNumber;
                            else newValue = emptyDataString;
                            result.RoomNumber = newValue;
                            break;
                        case "globalCaptionZoneName":
                            if (!string.IsNullOrEmpty(element.ZoneName))
                                newValue = element.ZoneName;
                            else newValue = emptyDataString;
                            result.ZoneName = newValue;
                            break;
                        case "globalCaptionFunctionality":
                            if (!string.IsNullOrEmpty(element.Functionality))
                                newValue = element.Functionality;
                            else newValue = emptyDataString;
                            result.Functionality = newValue;
                            break;
                        case "globalCaptionHostFamily":
                            if (!string.IsNullOrEmpty(element.HostFamily))
                                newValue = element.HostFamily;
                            else newValue = emptyDataString;
                            result.HostFamily = newValue;
                            break;
                        case "globalCaptionHostType":
                            if (!string.IsNullOrEmpty(element.HostType))
                                newValue = element.HostType;
                            else newValue = emptyDataString;
                            result.HostType = newValue;
                            break;
                        case "globalCaptionBID_Keynote":
                            if (!string.IsNullOrEmpty(element.BID_Keynote))
                                newValue = element.BID_Keynote;
                            else newValue = emptyDataString;
                            result.BID_Keynote = newValue;
                            break;
                        case "globalCaptionBID_Phase":
                            if (!string.IsNullOrEmpty(element.BID_Phase))
                                newValue = element.BID_Phase;
                            else newValue = emptyDataString;
                            result.BID_Phase = newValue;
                            break;
                        case "globalCaptionMark":
                            if (!string.IsNullOrEmpty(element.Mark))
                                newValue = element.Mark;
                            else newValue = emptyDataString;
                            result.Mark = newValue;
                            break;
                        case "globalCaptionSystemType":
                            if (!string.IsNullOrEmpty(element.SystemType))
                                newValue = element.SystemType;
                            else newValue = emptyDataString;
                            result.SystemType = newValue;
                            break;
                        case "globalCaptionSystemName":
                            if (!string.IsNullOrEmpty(element.SystemName))
                                newValue = element.SystemName;
                            else newValue = emptyDataString;
                            result.SystemName = newValue;
                            break;
                        case "globalCaptionHostID":
                            if (!string.IsNullOrEmpty(element.HostID))
                                newValue = element.HostID;
                            else newValue = emptyDataString;
                            result.HostID = newValue;
                            break;
                        case "globalCaptionHostMark":
                            if (!string.IsNullOrEmpty(element.HostMark))
                                newValue = element.HostMark;
                            else newValue = emptyDataString;
                            result.HostMark = newValue;
                            break;
                        case "globalCaptionId":
                            // Id takes the record's Id as text, which is the same form
                            // MatchElement compares against.
                            newValue = element.Id.ToString();
                            result.Id = newValue;
                            break;
                    }
                }
                return result;
            }



            /// <summary>
            /// Only null is replaced by the placeholder; an empty string is returned unchanged, so
            /// null and "" are not treated as the same value.
            /// </summary>
            static string NullToEmptyDataString(string input)
            { 
                string result = input;
                if (input == null) result = emptyDataString;
                return result;
            }

            #endregion


            /// <summary>
            /// Strict merge: a new filter that disagrees with a base filter on a shared field
            /// produces no combination with that base filter.
            /// </summary>
            public static IEnumerable<ElementFilterInfo> ExtendFilters(IEnumerable<ElementFilterInfo> newFilters, IEnumerable<ElementFilterInfo> currentFilters)
            {
                return ExtendFilters(newFilters, currentFilters, false);
            }

            /// <summary>
            /// Combines each new filter with each current filter into one filter over every
            /// property that either side sets. Example: new {Level=L1} against currents {Level=L1,
            /// Category=Walls} and {Level=L2, Category=Doors} gives one result, {Level=L1,
            /// Category=Walls}; the second current is dropped because L2 differs from L1. When no
            /// current filters are given, the new filters are passed through as they are.
            /// </summary>
            public static IEnumerable<ElementFilterInfo> ExtendFilters(IEnumerable<ElementFilterInfo> newFilters, IEnumerable<ElementFilterInfo> currentFilters, bool fillMissingValuesFromCurrent)
            {
                var result = new List<ElementFilterInfo>();

                if (currentFilters == null || currentFilters.Count() == 0)
                {
                    result = new List<ElementFilterInfo>(newFilters);
                }
                else
                {
                    // The property list is read once and shared with GetFilterLevels through ref.
                    // Because it is not null, GetFilterLevels keeps it as it is.
                    var props = typeof(ElementFilterInfo).GetProperties();

                    // The names of properties set in any current filter. The query is deferred, so
                    // each later Contains and Union walks the current filters again.
                    IEnumerable<string> allProps =
                        currentFilters
                        .Select(f => GetFilterLevels(f, ref props))
                        .SelectMany(e => e)
                        .Distinct();

                    foreach (ElementFilterInfo newFilter in newFilters)
                    {
                        IEnumerable<string> levels = GetFilterLevels(newFilter, ref props);

                        // The set of properties for this new filter's results: its own set
                        // properties, followed by those set in any current filter, with no name
                        // repeated.
                        IEnumerable<string> filterLevels = levels.Union(allProps);

                        foreach (ElementFilterInfo current in currentFilters)
                        {
                            // Properties outside filterLevels are never assigned and keep the
                            // values a new ElementFilterInfo starts with.
                            ElementFilterInfo resultFilter = new ElementFilterInfo();

                            bool addResultFilter = true;
                            foreach (string level in filterLevels)
                            {
                                object value = null;

                                // Every name came from props, so Single finds exactly one
                                // property.
                                PropertyInfo p = props.Single(m => m.Name == level);
                                // A property that any current filter uses takes its value from
                                // this current filter, even when this current filter holds null
                                // for it. Example: current {Category=Walls} against new
                                // {Level=L1}, where another current sets Level, gives Level null
                                // here, which conflicts with L1.
                                if (allProps.Contains(level))
                                {
                                    value = p.GetValue(current, null);
                                    // A conflict happens when the new filter also sets this
                                    // property and the values differ. In strict mode the whole
                                    // combination is abandoned; with fillMissingValuesFromCurrent
                                    // the current filter's value simply wins.
                                    if (levels.Contains(level) && !object.Equals(value, p.GetValue(newFilter, null)) && !fillMissingValuesFromCurrent)
                                    {
                                        addResultFilter = false;
                                        break;
                                    }
                                }
                                else value = p.GetValue(newFilter, null);

                                // Properties that only the new filter sets are copied from it
                                // unchanged.
                                p.SetValue(resultFilter, value, null);
                            }
                            // Only combinations with no conflict reach the result; a new filter
                            // that conflicts with every current filter contributes nothing.
                            if (addResultFilter)
                            {
                                result.Add(resultFilter);
                            }
                        }
                    }
                }

                // Distinct removes only entries that ElementFilterInfo's own equality treats as
                // equal.
                return result.Distinct();
            }

            /// <summary>
            /// Lists the names of properties that count as set on f. If properties is null, it is
            /// filled from f's runtime type, and through ref the caller receives that array for
            /// later calls.
            /// </summary>
            private static IEnumerable<string> GetFilterLevels(ElementFilterInfo f, ref PropertyInfo[] properties)
            {
                if (properties == null)
                {
                    properties = f.GetType().GetProperties();
                }
                // A property counts as set when its value is not null, and, for an int, when it is
                // above int.MinValue. So an int of 0 counts as set, while int.MinValue is treated
                // as unset. Reflection reads the value up to three times per property.
                return properties.Where(p => p.GetValue(f, null) != null && (p.GetValue(f, null) is int == false || Convert.ToInt32(p.GetValue(f, null)) > Int32.MinValue)).Select(p => p.Name);
            }
        }
    }
}
