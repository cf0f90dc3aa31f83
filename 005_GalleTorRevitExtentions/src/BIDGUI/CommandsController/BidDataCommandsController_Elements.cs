using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.BIDGUI.CommandManager;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;

namespace GalleTor.Revit.Extentions.BIDGUI.CommandsController
{
    /// <summary>
    /// The commands of the element grid: the base grid commands and the model-editing commands of
    /// UcBidData, with the menu items for them. The variants of a command (elevations,
    /// coordinates, framing marks, room data, classifications, parameters) are the dropdown items
    /// of its menu item.
    /// </summary>
    public class BidDataCommandsController_Elements : BidDataCommandsController
    {
        /// <summary>
        /// Parent tag → variant tags, in dropdown order. A parent may also be a registered command
        /// itself (menuItemCunecoObjects, menuItemCreateSharedParameters). A variant only shows
        /// when its tag is registered. Changing an array changes the dropdown of both the context
        /// menu and the side menu.
        /// </summary>
        private readonly Dictionary<string, string[]> _subCommands = new Dictionary<string, string[]>
        {
            { GlobalConstants.menuItemCalculateElevations, new[] {
                GlobalConstants.menuItemCalculateElevationsProjectTop, GlobalConstants.menuItemCalculateElevationsProjectBottom,
                GlobalConstants.menuItemCalculateElevationsSharedTop, GlobalConstants.menuItemCalculateElevationsSharedBottom,
                GlobalConstants.menuItemCalculateElevationsLevelTop, GlobalConstants.menuItemCalculateElevationsLevelBottom } },
            { GlobalConstants.menuItemCalculateCoordinates, new[] {
                GlobalConstants.menuItemCalculateCoordinatesSharedByStartPoint, GlobalConstants.menuItemCalculateCoordinatesSharedByMiddlePoint,
                GlobalConstants.menuItemCalculateCoordinatesSharedByEndPoint, GlobalConstants.menuItemCalculateCoordinatesProjectByStartPoint,
                GlobalConstants.menuItemCalculateCoordinatesProjectByMiddlePoint, GlobalConstants.menuItemCalculateCoordinatesProjectByEndPoint } },
            { GlobalConstants.menuItemSetFramingLocationMark, new[] {
                GlobalConstants.menuItemSetFramingLocationMarkStart, GlobalConstants.menuItemSetFramingLocationMarkLocation,
                GlobalConstants.menuItemSetFramingLocationMarkEnd } },
            { GlobalConstants.menuItemShowRoomData, new[] {
                GlobalConstants.menuItemShowRoomDataLessWall, GlobalConstants.menuItemShowRoomsDataByCeilingHeight } },
            { GlobalConstants.menuItemCunecoObjects, new[] {
                GlobalConstants.menuItemUniformatClassification, GlobalConstants.menuItemUniformatClassificationFlat,
                GlobalConstants.menuItemOmniClassClassification, GlobalConstants.menuItemOmniClassClassificationFlat,
                GlobalConstants.menuItemCCSSpaceFunctionClassification, GlobalConstants.menuItemCunecoCCSSpaceFunctionClassification,
                GlobalConstants.menuItemCunecoUpdateCCSClassifications } },
            { GlobalConstants.menuItemCreateSharedParameters, new[] {
                GlobalConstants.menuItemShowGeneralParameterCreationForm, GlobalConstants.menuItemChangeInfiniBIMParameterValue } },
        };

        public BidDataCommandsController_Elements(UcBidData bidData)
            : base(bidData)
        {
        }

        private void Add(string tag, EventHandler handler)
        {
            // The tag is the key that CreateContextMenuItems looks up. It has to be the same
            // string that names the menu item and appears in the element command order.
            _commandManager.Commands.Add(new Command(tag, new Command.ExecuteHandler(handler)));
        }

        public override void AddCommandsToCommandManager()
        {
            // The base grid commands come first; this class only adds the element-editing ones.
            base.AddCommandsToCommandManager();
            UcBidData b = BidData;
            // A command listed in GetMainElementCommandsOrder without an Add here, in the base
            // class, or registered variants gets no menu item.
            Add(GlobalConstants.menuItemChangeValue, b.menuItemChangeValue_Click);
            Add(GlobalConstants.menuItemCopy, b.menuItemCopy_Click);
            Add(GlobalConstants.menuItemPaste, b.menuItemPaste_Click);
            Add(GlobalConstants.menuItemCopyValue, b.menuItemCopyValue_Click);
            Add(GlobalConstants.menuItemFilterSelectedElemnts, b.menuItemFilterSelectedEleemnts_Click);
            Add(GlobalConstants.menuItemCreateSharedParameters, b.menuItemCreateSharedParameters_Click);
            Add(GlobalConstants.menuItemChangeInfiniBIMParameterValue, b.menuItemChangeInfiniBIMParameterValue_Click);
            Add(GlobalConstants.menuItemShowGeneralParameterCreationForm, b.menuItemShowGeneralParameterCreationForm_Click);
            Add(GlobalConstants.menuItemCreateSchedule, b.menuItemCreateSchedule_Click);
            Add(GlobalConstants.menuItemDrawAreaBoundaries, b.menuItemDrawAreaBoundaries_Click);
            Add(GlobalConstants.menuItemCalculateOrientationConf, b.menuItemCalculateOrientationConf_Click);
            Add(GlobalConstants.menuItemReplaceNestedType, b.menuItemReplaceNestedType_Click);
            Add(GlobalConstants.menuItemRenameTypeNameByConfiguration, b.menuItemRenameTypeNameByConfiguration_Click);
            Add(GlobalConstants.menuItemChangeType, b.menuItemChangeType_Click);
            Add(GlobalConstants.menuItemReplaceType, b.menuItemReplaceType_Click);
            Add(GlobalConstants.menuItemReplaceElementWithMapping, b.menuItemReplaceElementWithMapping_Click);
            Add(GlobalConstants.menuItemReplaceWindow, b.menuItemReplaceWindow_Click);
            Add(GlobalConstants.menuItemReplaceDoor, b.menuItemReplaceDoor_Click);
            Add(GlobalConstants.menuItemReplaceCurtainWallWithWindow, b.menuItemReplaceCurtainWall_Click);
            Add(GlobalConstants.menuItemWriteHandFlipOrientation, b.menuItemWriteHandFlipOrientation_Click);
            Add(GlobalConstants.menuItemCalculateOrientation, b.menuItemCalculateOrientation_Click);
            Add(GlobalConstants.menuItemSetSwingDirection, b.menuItemSetSwingDirection_Click);
            Add(GlobalConstants.menuItemCopyHostElementMark, b.menuItemCopyHostElementMark_Click);
            Add(GlobalConstants.menuItemCalculateAreas, b.menuItemCalculateAreas_Click);
            Add(GlobalConstants.menuItemShowRoomDataLessWall, b.menuItemShowRoomDataLessWall_Click);
            Add(GlobalConstants.menuItemShowRoomsDataByCeilingHeight, b.menuItemShowRoomsDataByCeilingHeight_Click);
            Add(GlobalConstants.menuItemSetZone, b.menuItemSetZone_Click);
            Add(GlobalConstants.menuItemSetFramingLocationMarkStart, b.menuItemSetFramingLocationMarkStart_Click);
            Add(GlobalConstants.menuItemSetFramingLocationMarkLocation, b.menuItemSetFramingLocationMark_Click);
            Add(GlobalConstants.menuItemSetFramingLocationMarkEnd, b.menuItemSetFramingLocationMarkEnd_Click);
            Add(GlobalConstants.menuItemSortMark, b.menuItemSortMark_Click);
            // This tag is bound to the handler variant that keeps the formulas.
            Add(GlobalConstants.menuItemCalculateValue, b.menuItemCalculateValue_Click_WithFormulasPersistance);
            // The elevation and coordinate variants are registered one by one. Their parents have
            // no Add here and show only because of these variants.
            Add(GlobalConstants.menuItemCalculateElevationsProjectTop, b.menuItemCalculateElevationsProjectTop_Click);
            Add(GlobalConstants.menuItemCalculateElevationsProjectBottom, b.menuItemCalculateElevationsProjectBottom_Click);
            Add(GlobalConstants.menuItemCalculateElevationsSharedTop, b.menuItemCalculateElevationsSharedTop_Click);
            Add(GlobalConstants.menuItemCalculateElevationsSharedBottom, b.menuItemCalculateElevationsSharedBottom_Click);
            Add(GlobalConstants.menuItemCalculateElevationsLevelTop, b.menuItemCalculateElevationsLevelTop_Click);
            Add(GlobalConstants.menuItemCalculateElevationsLevelBottom, b.menuItemCalculateElevationsLevelBottom_Click);
            Add(GlobalConstants.menuItemCalculateCoordinatesSharedByStartPoint, b.menuItemCalculateCoordinatesSharedByStartPoint_Click);
            Add(GlobalConstants.menuItemCalculateCoordinatesSharedByMiddlePoint, b.menuItemCalculateCoordinatesSharedByMiddlePoint_Click);
            Add(GlobalConstants.menuItemCalculateCoordinatesSharedByEndPoint, b.menuItemCalculateCoordinatesSharedByEndPoint_Click);
            Add(GlobalConstants.menuItemCalculateCoordinatesProjectByStartPoint, b.menuItemCalculateCoordinatesProjectByStartPoint_Click);
            Add(GlobalConstants.menuItemCalculateCoordinatesProjectByMiddlePoint, b.menuItemCalculateCoordinatesProjectByMiddlePoint_Click);
            Add(GlobalConstants.menuItemCalculateCoordinatesProjectByEndPoint, b.menuItemCalculateCoordinatesProjectByEndPoint_Click);
            Add(GlobalConstants.menuItemWriteCurrentDate, b.menuItemWriteCurrentDate_Click);
            Add(GlobalConstants.menuItemUniformatClassificationFlat, b.menuItemUniformatClassificationFlat_Click);
            Add(GlobalConstants.menuItemUniformatClassification, b.menuItemUniformatClassification_Click);
            Add(GlobalConstants.menuItemOmniClassClassificationFlat, b.menuItemOmniClassClassificationFlat_Click);
            Add(GlobalConstants.menuItemOmniClassClassification, b.menuItemOmniClassClassification_Click);
            Add(GlobalConstants.menuItemCCSSpaceFunctionClassification, b.menuItemCCSSpaceFunctionClassification_Click);
            Add(GlobalConstants.menuItemCunecoCCSSpaceFunctionClassification, b.menuItemCunecoCCSSpaceFunctionClassification_Click);
            Add(GlobalConstants.menuItemCunecoUpdateCCSClassifications, b.menuItemCunecoUpdateCCSClassifications_Click);
            Add(GlobalConstants.menuItemCunecoObjects, b.menuItemCunecoObjects_Click);
            Add(GlobalConstants.menuItemCopyValueFromHost, b.menuItemCopyValueFromHost_Click);
            Add(GlobalConstants.menuItemCopyValueFromRoom, b.menuItemCopyValueFromRoom_Click);
            Add(GlobalConstants.menuItemCopyValueFromSpace, b.menuItemCopyValueFromSpace_Click);
        }

        /// <summary>
        /// The side menu's items: a copy of each context menu item, with an arrow and the copied
        /// dropdown where the item has variants.
        /// </summary>
        public override void CreateMenuStripItemsFromContexMenuItems()
        {
            base.CreateMenuStripItemsFromContexMenuItems();
            // This also covers items the base class put in _contextMenuItems, not only those added
            // by this class.
            foreach (var contextMenuItem in _contextMenuItems)
            {
                // Entries that are not ToolStripMenuItem are skipped.
                ToolStripMenuItem menuItem = contextMenuItem.Value as ToolStripMenuItem;
                if (menuItem != null)
                    _menuStripItems.Add(contextMenuItem.Key, CreatMenuStripItemFromToolStripItem(menuItem, menuItem.DropDownItems.Count > 0));
            }
        }

        /// <summary>
        /// A menu item for each command in the element order that has one registered, or that
        /// holds registered variants, with the variants as its dropdown items.
        /// </summary>
        public override void CreateContextMenuItems()
        {
            // Base items are created first. Their tags are in _contextMenuItems, so the loop skips
            // them and they keep the base's version.
            base.CreateContextMenuItems();
            foreach (string command in GlobalConstants.GetMainElementCommandsOrder())
            {
                // Separators from the order list are not items here. A command listed twice in the
                // order gets its item once, because the second time it is already present.
                if (command == GlobalConstants.menuItem_Separator || _contextMenuItems.ContainsKey(command))
                    continue;
                ToolStripMenuItem item = CreateToolStripMenuItem(command, command);
                string[] subCommands;
                // Commands without an entry in _subCommands get a plain item.
                if (_subCommands.TryGetValue(command, out subCommands))
                {
                    foreach (string subCommand in subCommands)
                    {
                        // Unregistered variants are left out, so a dropdown can be shorter than
                        // its array.
                        if (_commandManager.Commands.ContainsKey(subCommand))
                            item.DropDownItems.Add(CreateToolStripMenuItem(subCommand, subCommand));
                    }
                }
                // A parent with neither its own command nor a registered variant is dropped. For
                // example, menuItemCalculateElevations appears when any of its six variants is
                // registered, even though it has no handler of its own here.
                if (_commandManager.Commands.ContainsKey(command) || item.DropDownItems.Count > 0)
                    _contextMenuItems.Add(command, item);
            }
        }
    }
}
