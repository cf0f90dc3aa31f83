/*
 * Defines the string keys that name menu commands and builds ordered lists of those keys for
 * menus, with a separator key marking each break between groups. The key fields are public static
 * and not readonly, so every list is built from whatever values they hold when a builder method
 * runs. Each builder returns a new List<string>, so a caller can add to or remove from its copy
 * without changing later results. GetMainElementCommandsOrderWithElementViewControl appends the
 * view-control group to the main list, and GetMainElementContextMenuCommandsOrder appends it
 * unless its flag is false.
 */
#region Namespaces
using System.Collections.Generic;

#endregion

namespace GalleTor.Revit.Extentions.BIDGUI
{
    /// <summary>
    /// Holds the command keys as shared static fields and the static methods that arrange them into
    /// menu order; it has no instance state.
    /// </summary>
    public class GlobalConstants
    {
        /// <summary>
        /// This is the only key whose text differs from its field name. Its value is added many
        /// times to each list, so the lists hold repeated entries, and turning one into a set or
        /// dictionary keyed by entry would drop the group breaks.
        /// </summary>
        public static string menuItem_Separator = "toolStripSeparator";

        /// <summary>
        /// Each key from here on holds text identical to its own field name, for example
        /// menuItemChangeValue holds "menuItemChangeValue", so any match by text must use that
        /// exact spelling and casing.
        /// </summary>
        public static string menuItemChangeValue = "menuItemChangeValue";
        public static string menuItemDeleteRows = "menuItemDeleteRows";

        public static string menuItemSelectColumn = "menuItemSelectColumn";

        public static string menuItemFilterBySelectedData = "menuItemFilterBySelectedData";
        public static string menuItemDistinctValues = "menuItemDistinctValues";

        public static string menuItemRemoveFilter = "menuItemRemoveFilter";

        public static string menuItemSort = "menuItemSort";

        public static string menuItemCopyToClipboard = "menuItemCopyToClipboard";
        public static string menuItemAgreeWithChanges4TreeView = "menuItemAgreeWithChanges4TreeView";
        public static string menuItemUndoChanges4TreeView = "menuItemUndoChanges4TreeView";
        public static string menuItemCopy = "menuItemCopy";
        public static string menuItemPaste = "menuItemPaste";

        public static string menuItemCopyValue = "menuItemCopyValue";
        public static string menuItemInsertElements = "menuItemInsertElements";

        public static string menuItemCalculateValue = "menuItemCalculateValue";

        public static string menuItemCreateSharedParameters = "menuItemCreateSharedParameters";
        public static string menuItemCreateCustomParameters = "menuItemCreateCustomParameters";

        public static string menuItemChangeInfiniBIMParameterValue = "menuItemChangeInfiniBIMParameterValue";
        public static string menuItemConvertInfiniBIMParameterToShared = "menuItemConvertInfiniBIMParameterToShared";

        public static string menuItemShowGeneralParameterCreationForm = "menuItemShowGeneralParameterCreationForm";

        public static string menuItemCreateSchedule = "menuItemCreateSchedule";

        public static string menuItemDrawAreaBoundaries = "menuItemDrawAreaBoundaries";

        public static string menuItemCalculateOrientationConf = "menuItemCalculateOrientationConf";

        public static string menuItemReplaceNestedType = "menuItemReplaceNestedType";

        /// <summary>
        /// The key text carries the same spelling as the field name, "Elemnts", so a match by text
        /// must use that spelling.
        /// </summary>
        public static string menuItemFilterSelectedElemnts = "menuItemFilterSelectedElemnts";
        public static string menuItemRenameTypeNameByConfiguration = "menuItemRenameTypeNameByConfiguration";
        public static string menuItemChangeType = "menuItemChangeType";
        public static string menuItemReplaceType = "menuItemReplaceType";
        public static string menuItemReplaceElementWithMapping = "menuItemReplaceElementWithMapping";
        public static string menuItemReplaceWindow = "menuItemReplaceWindow";
        public static string menuItemReplaceDoor = "menuItemReplaceDoor";
        public static string menuItemWriteHandFlipOrientation = "menuItemWriteHandFlipOrientation";
        public static string menuItemCalculateOrientation = "menuItemCalculateOrientation";
        public static string menuItemSetSwingDirection = "menuItemSetSwingDirection";
        public static string menuItemCopyHostElementMark = "menuItemCopyHostElementMark";

        public static string menuItemCalculateAreas = "menuItemCalculateAreas";
        public static string menuItemShowRoomDataLessWall = "menuItemShowRoomDataLessWall";

        public static string menuItemShowRoomsDataByCeilingHeight = "menuItemShowRoomsDataByCeilingHeight";

        public static string menuItemShowRoomData = "menuItemShowRoomData";
        public static string menuItemSetZone = "menuItemSetZone";

        /// <summary>
        /// The start, location and end variants sit beside a general key.
        /// GetMainElementCommandsOrder places only the general key, menuItemSetFramingLocationMark.
        /// </summary>
        public static string menuItemSetFramingLocationMarkStart = "menuItemSetFramingLocationMarkStart";
        public static string menuItemSetFramingLocationMarkLocation = "menuItemSetFramingLocationMarkLocation";
        public static string menuItemSetFramingLocationMarkEnd = "menuItemSetFramingLocationMarkEnd";
        public static string menuItemSetFramingLocationMark = "menuItemSetFramingLocationMark";
        public static string menuItemInsertGravityPoints = "menuItemInsertGravityPoints";
        public static string menuItemInsertOneGravityPoint = "menuItemInsertOneGravityPoint";
        public static string menuItemReplaceCurtainWallWithWindow = "menuItemReplaceCurtainWallWithWindow";
        public static string menuItemSortMark = "menuItemSortMark";

        /// <summary>
        /// Elevation keys come in project, shared and level pairs, each with a top and a bottom
        /// form. The main list places only the general menuItemCalculateElevations key.
        /// </summary>
        public static string menuItemCalculateElevationsProjectTop = "menuItemCalculateElevationsProjectTop";
        public static string menuItemCalculateElevationsProjectBottom = "menuItemCalculateElevationsProjectBottom";

        public static string menuItemCalculateElevationsSharedTop = "menuItemCalculateElevationsSharedTop";
        public static string menuItemCalculateElevationsSharedBottom = "menuItemCalculateElevationsSharedBottom";

        public static string menuItemCalculateElevationsLevelTop = "menuItemCalculateElevationsLevelTop";
        public static string menuItemCalculateElevationsLevelBottom = "menuItemCalculateElevationsLevelBottom";

        public static string menuItemCalculateElevations = "menuItemCalculateElevations";

        /// <summary>
        /// Coordinate keys cover shared and project variants by start, middle or end point. The
        /// main list places only the general menuItemCalculateCoordinates key.
        /// </summary>
        public static string menuItemCalculateCoordinatesSharedByStartPoint = "menuItemCalculateCoordinatesSharedByStartPoint";
        public static string menuItemCalculateCoordinatesSharedByMiddlePoint = "menuItemCalculateCoordinatesSharedByMiddlePoint";
        public static string menuItemCalculateCoordinatesSharedByEndPoint = "menuItemCalculateCoordinatesSharedByEndPoint";

        public static string menuItemCalculateCoordinatesProjectByStartPoint = "menuItemCalculateCoordinatesProjectByStartPoint";
        public static string menuItemCalculateCoordinatesProjectByMiddlePoint = "menuItemCalculateCoordinatesProjectByMiddlePoint";
        public static string menuItemCalculateCoordinatesProjectByEndPoint = "menuItemCalculateCoordinatesProjectByEndPoint";

        public static string menuItemCalculateCoordinates = "menuItemCalculateCoordinates";

        public static string menuItemWriteCurrentDate = "menuItemWriteCurrentDate";


        public static string menuItemUniformatClassificationFlat = "menuItemUniformatClassificationFlat";
        public static string menuItemUniformatClassification = "menuItemUniformatClassification";

        public static string menuItemOmniClassClassificationFlat = "menuItemOmniClassClassificationFlat";
        public static string menuItemOmniClassClassification = "menuItemOmniClassClassification";


        public static string menuItemCCSSpaceFunctionClassification = "menuItemCCSSpaceFunctionClassification";

        public static string menuItemCunecoCCSSpaceFunctionClassification = "menuItemCunecoCCSSpaceFunctionClassification";

        public static string menuItemCunecoUpdateCCSClassifications = "menuItemCunecoUpdateCCSClassifications";

        public static string menuItemCunecoObjects = "menuItemCunecoObjects";

        public static string menuItemCopyValueFromHost = "menuItemCopyValueFromHost";
        public static string menuItemCopyValueFromRoom = "menuItemCopyValueFromRoom";
        public static string menuItemCopyValueFromSpace = "menuItemCopyValueFromSpace";

        public static string menuItemRefreshView = "menuItemRefreshView";
        public static string menuItemShowElementById= "menuItemShowElementById";
        public static string menuItemIsolateSelectedElementsInActiveView = "menuItemIsolateSelectedElementsInActiveView";
        public static string menuItemUnhideHiddenElements = "menuItemUnhideHiddenElements";

        /// <summary>
        /// Builds a new list on each call by appending keys in menu order, with a separator key
        /// between groups. The list opens with a command and ends with menuItemPaste, never with a
        /// separator, so a caller can append a group that starts with its own separator without
        /// creating a double break. It holds 17 separators, giving 18 groups.
        /// </summary>
        public static List<string> GetMainElementCommandsOrder()
        {
            List<string> commandsOrderList = new List<string>();


            // The first group holds a single command, so a separator follows it straight away.
            commandsOrderList.Add(menuItemCunecoObjects);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemCreateSchedule);
            commandsOrderList.Add(menuItemInsertElements);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemShowRoomData);

            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemFilterSelectedElemnts);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemChangeValue);
            commandsOrderList.Add(menuItemDeleteRows);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemRenameTypeNameByConfiguration);
            commandsOrderList.Add(menuItem_Separator);

            // The change and replace commands form one group with no separator inside it, even
            // though the blank lines in the source split it in two.
            commandsOrderList.Add(menuItemChangeType);
            commandsOrderList.Add(menuItemReplaceType);
            commandsOrderList.Add(menuItemReplaceElementWithMapping);

            commandsOrderList.Add(menuItemReplaceNestedType);
            commandsOrderList.Add(menuItemReplaceWindow);
            commandsOrderList.Add(menuItemReplaceDoor);
            commandsOrderList.Add(menuItemReplaceCurtainWallWithWindow);
            commandsOrderList.Add(menuItem_Separator);
            
            // The orientation, elevation, coordinate, framing mark, swing direction and host mark
            // commands all belong to one group that ends at the next separator.
            commandsOrderList.Add(menuItemWriteHandFlipOrientation);
            commandsOrderList.Add(menuItemCalculateOrientation);
            commandsOrderList.Add(menuItemCalculateOrientationConf);

            commandsOrderList.Add(menuItemCalculateElevations);

            commandsOrderList.Add(menuItemCalculateCoordinates);

            commandsOrderList.Add(menuItemSetFramingLocationMark);

            commandsOrderList.Add(menuItemSetSwingDirection);

            commandsOrderList.Add(menuItemCopyHostElementMark);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemCalculateAreas);
            commandsOrderList.Add(menuItemSetZone);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemSortMark);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemCopyValue);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemCopyValueFromHost);
            commandsOrderList.Add(menuItemCopyValueFromRoom);
            commandsOrderList.Add(menuItemCopyValueFromSpace);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemCalculateValue);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemWriteCurrentDate);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemCreateSharedParameters);
            commandsOrderList.Add(menuItem_Separator);

            // From menuItemSelectColumn to menuItemPaste this tail repeats the first ten entries
            // of GetMainElementContextMenuCommandsOrder in the same order. An edit to one list has
            // to be copied to the other to keep the two menus alike.
            commandsOrderList.Add(menuItemSelectColumn);
            commandsOrderList.Add(menuItemFilterBySelectedData);
            commandsOrderList.Add(menuItemDistinctValues);
            commandsOrderList.Add(menuItemRemoveFilter);
            commandsOrderList.Add(menuItemSort);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemCopyToClipboard);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemCopy);
            commandsOrderList.Add(menuItemPaste);

            return commandsOrderList;
        }

        /// <summary>
        /// Returns the main list followed by the view-control group. With the current groups that
        /// is the main list's entries plus five more: one separator and four view commands.
        /// </summary>
        public static List<string> GetMainElementCommandsOrderWithElementViewControl()
        {
            // GetMainElementCommandsOrder always returns a new list, so the null check passes on
            // every call and the returned list always has the view group appended.
            List<string> commandsOrderList = GetMainElementCommandsOrder();
            if (commandsOrderList != null)
            {
                // The appended group starts with a separator, and the main list ends with
                // menuItemPaste, so exactly one break falls between them.
                commandsOrderList.AddRange(GetElementViewControlCommands());
            }
            return commandsOrderList;
        }

        /// <summary>
        /// Builds the five-entry view-control group: a leading separator, then refresh, show by id,
        /// isolate and unhide. Because the group starts with a separator, it is meant to follow
        /// another group. A menu built from this list alone would begin with a break.
        /// </summary>
        public static List<string> GetElementViewControlCommands()
        {
            List<string> commandsOrderList = new List<string>();

            // This leading separator is the break that callers rely on when they append the group
            // after menuItemPaste.
            commandsOrderList.Add(menuItem_Separator);


            commandsOrderList.Add(menuItemRefreshView);
            commandsOrderList.Add(menuItemShowElementById);
            commandsOrderList.Add(menuItemIsolateSelectedElementsInActiveView);
            commandsOrderList.Add(menuItemUnhideHiddenElements);

            return commandsOrderList;
        }

        /// <summary>
        /// Builds the context-menu list from the column, filter and sort commands, clipboard copy,
        /// and copy and paste. That is ten entries including two separators. With the default true
        /// it returns fifteen entries, because the view-control group is appended. With false it
        /// returns the ten.
        /// </summary>
        public static List<string> GetMainElementContextMenuCommandsOrder(bool includeViewerCommandsOrder=true)
        {
            List<string> commandsOrderList = new List<string>();

            commandsOrderList.Add(menuItemSelectColumn);
            commandsOrderList.Add(menuItemFilterBySelectedData);
            commandsOrderList.Add(menuItemDistinctValues);
            commandsOrderList.Add(menuItemRemoveFilter);
            commandsOrderList.Add(menuItemSort);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemCopyToClipboard);
            commandsOrderList.Add(menuItem_Separator);

            commandsOrderList.Add(menuItemCopy);
            commandsOrderList.Add(menuItemPaste);

            // The flag controls only whether the view-control group is appended. The first ten
            // entries are the same either way.
            if (includeViewerCommandsOrder)
            {
                commandsOrderList.AddRange(GetElementViewControlCommands());
            }
            // A new list is returned on every call, so a caller's changes to it affect neither
            // later calls nor the static key fields.
            return commandsOrderList;
        }
    }
}
