/*
 * Builds and wires the command menus, side menu and button panel for a bid data grid control, and
 * keeps them tied to a shared command registry. A controller is bound to a UcBidData control,
 * subscribes to its grid selection and column-selection events, and registers named commands whose
 * handlers are that control's click methods. Menu items and buttons carry a command name in Tag;
 * the Assign methods walk them, recursing into drop-downs, and add each one to the UI instances of
 * the command with that name. Callers must create commands and items before assigning or inserting
 * them, and must call CreateContextMenu or CreateSideMenuPlaceHolder before inserting into those
 * strips. Most steps are virtual so a subclass can supply its own items, buttons and event
 * handling.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.BIDGUI.CommandManager;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using Ac.Mui;
using GalleTor.Revit.Extentions;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.BIDGUI.CommandsController
{
    /// <summary>
    /// Base controller: it registers the shared grid commands and builds the context menu items,
    /// while its button, side-menu and event hooks are left empty for subclasses to fill.
    /// </summary>
    public class BidDataCommandsController
    {
        #region Fields

        private UcBidData _bidData;
        /// <summary>
        /// Assigning a control subscribes the three handlers only when the control and its grid are
        /// both non-null; assigning null just clears the field.
        /// </summary>
        public UcBidData BidData
        {
            get { return _bidData; }
            set
            {
                _bidData = value;
                if (_bidData != null && _bidData.dataGridView != null)
                {
                    _bidData.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView_SelectionChanged);
                    _bidData.BeforeSelectColumns += new System.EventHandler(this.bidData_BeforeSelectColumns);
                    _bidData.AfterSelectColumns += new System.EventHandler(this.bidData_AfterSelectColumns);
                }
            }
        }

        /// <summary>
        /// Scrollable host for the side menu strip; it is created by CreateSideMenuPlaceHolder.
        /// </summary>
        private Panel panel;
        /// <summary>
        /// Stays null until CreateSideMenuPlaceHolder runs, and while it is null
        /// InsertMenuStripItemsToMenuStripControl adds nothing.
        /// </summary>
        public MenuStrip menuStrip;

        public ContextMenuStrip contextMenuStrip;

        public bool ExecuteCommand = true;

        /// <summary>
        /// Registry of commands keyed by command name; every Assign method matches an item's Tag
        /// string against these keys.
        /// </summary>
        public CommandManager.CommandManager _commandManager = new CommandManager.CommandManager();

        /// <summary>
        /// Context menu items keyed by item Name; in the base class each Name equals its command
        /// name, so order lists can refer to them by command.
        /// </summary>
        public Dictionary<string, ToolStripItem> _contextMenuItems;
        public Dictionary<string, Button> _buttons;
        public Dictionary<string, ToolStripItem> _menuStripItems;
  
        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// Default constructor do not use it
        /// </summary>
        public BidDataCommandsController()
        {
        }

        /// <summary>
        /// bidData and its dataGridView must be non-null, because the handlers are subscribed here
        /// without a check.
        /// </summary>
        public BidDataCommandsController(UcBidData bidData)
        {
            ExecuteCommand = true;
            _commandManager = new CommandManager.CommandManager();

            _bidData = bidData;

            _bidData.dataGridView.SelectionChanged += 
                new System.EventHandler(this.dataGridView_SelectionChanged);
            _bidData.BeforeSelectColumns += 
                new System.EventHandler(this.bidData_BeforeSelectColumns);
            _bidData.AfterSelectColumns += 
                new System.EventHandler(this.bidData_AfterSelectColumns);
        }

        /// <summary>
        /// Empty hook raised after columns are selected on the bound control; subclasses override
        /// it to react.
        /// </summary>
        public virtual void bidData_AfterSelectColumns(object sender, EventArgs e)
        {
        }

        public virtual void bidData_BeforeSelectColumns(object sender, EventArgs e)
        {
        }

        #endregion Constructors and Destructors

        #region Public Methods and Operators

        /// <summary>
        /// A null or empty list is a no-op; each executor is stored under its own executorName.
        /// </summary>
        public void RegisterExecutors(List<CommandExecutor> executors)
        {
            if (executors != null && executors.Count > 0)
            {
                foreach (CommandExecutor executor in executors)
                {
                    _commandManager.AddExecutor(executor.executorName, executor);
                }
            }
        }

        /// <summary>
        /// Running count used only to give each new separator a distinct name; it is shared by the
        /// context menu and the side menu.
        /// </summary>
        public int toolStripSeparatorsCount;

        /// <summary>
        /// Does nothing when no control or grid is bound, so contextMenuStrip keeps its earlier
        /// value, null on a new controller. Otherwise it sets the new strip as the grid's context
        /// menu, so right-clicking the grid opens it.
        /// </summary>
        public void CreateContextMenu()
        {
            if (_bidData != null && _bidData.dataGridView != null)
            {
                contextMenuStrip = new ContextMenuStrip();
                contextMenuStrip.Name = "contextMenuStrip";
                contextMenuStrip.Size = new System.Drawing.Size(210, 264);

                _bidData.dataGridView.ContextMenuStrip = contextMenuStrip;
            }
        }

        /// <summary>
        /// Needs a bound control. The strip sits inside an auto-scrolling, fill-docked panel placed
        /// at column 1, row 0 of the left-side table. Layout is suspended while the panel is added
        /// and resumed afterwards, so the table lays out once.
        /// </summary>
        public void CreateSideMenuPlaceHolder()
        {
            panel = new Panel();
            menuStrip = new MenuStrip();

            _bidData.tableLayoutPanelLeftSide.SuspendLayout();

            menuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.
                VerticalStackWithOverflow;
            menuStrip.Location = new System.Drawing.Point(11, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new System.Drawing.Size(230, 60);
            menuStrip.TabIndex = 0;
            menuStrip.Text = "menuStrip";

            panel.AutoScroll = true;
            panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            panel.Controls.Add(this.menuStrip);
            panel.Dock = System.Windows.Forms.DockStyle.Fill;
            panel.Location = new System.Drawing.Point(0, 0);
            panel.Name = "panel1";
            panel.Size = new System.Drawing.Size(240, 70);
            panel.TabIndex = 1;

            _bidData.tableLayoutPanelLeftSide.Controls.Add(panel, 1, 0);

            _bidData.tableLayoutPanelLeftSide.ResumeLayout(false);
            _bidData.tableLayoutPanelLeftSide.PerformLayout();
        }

        /// <summary>
        /// Registers seven commands. Each is named by a GlobalConstants value and runs the matching
        /// click handler on the bound control, so a control must be bound first. The change-value
        /// item built below gets no command here, so the Assign step leaves it unbound.
        /// </summary>
        public virtual void AddCommandsToCommandManager()
        {
            _commandManager.Commands.Add(new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command(GlobalConstants.menuItemDeleteRows, new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command.ExecuteHandler(_bidData.menuItemDeleteRows_Click), null));
            _commandManager.Commands.Add(new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command(GlobalConstants.menuItemSelectColumn, new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command.ExecuteHandler(_bidData.menuItemSelectColumn_Click), null));
            _commandManager.Commands.Add(new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command(GlobalConstants.menuItemFilterBySelectedData, new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command.ExecuteHandler(_bidData.menuItemFilterBySelectedData_Click), null));
            _commandManager.Commands.Add(new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command(GlobalConstants.menuItemDistinctValues, new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command.ExecuteHandler(_bidData.menuItemDistinctValues_Click), null));
            _commandManager.Commands.Add(new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command(GlobalConstants.menuItemRemoveFilter, new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command.ExecuteHandler(_bidData.menuItemRemoveFilter_Click), null));
            _commandManager.Commands.Add(new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command(GlobalConstants.menuItemSort, new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command.ExecuteHandler(_bidData.menuItemSort_Click), null));
            _commandManager.Commands.Add(new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command(GlobalConstants.menuItemCopyToClipboard, new GalleTor.Revit.Extentions.BIDGUI.CommandManager.Command.ExecuteHandler(_bidData.menuItemCopyToClipboard_Click), null));
        }

        /// <summary>
        /// Builds eight items whose Name and Tag are both the same constant. Name becomes the
        /// dictionary key and Tag the command lookup. Dictionary.Add throws if two constants share
        /// a value, and each call replaces any earlier dictionary.
        /// </summary>
        public virtual void CreateContextMenuItems()
        {
            _contextMenuItems = new Dictionary<string, ToolStripItem>();

            ToolStripMenuItem menuItemChangeValue = CreateToolStripMenuItem(GlobalConstants.menuItemChangeValue, GlobalConstants.menuItemChangeValue);
            _contextMenuItems.Add(menuItemChangeValue.Name, menuItemChangeValue);

            ToolStripMenuItem menuItemDeleteRows = CreateToolStripMenuItem(GlobalConstants.menuItemDeleteRows, GlobalConstants.menuItemDeleteRows);
            _contextMenuItems.Add(menuItemDeleteRows.Name, menuItemDeleteRows);

            ToolStripMenuItem menuItemSelectColumn = CreateToolStripMenuItem(GlobalConstants.menuItemSelectColumn, GlobalConstants.menuItemSelectColumn);
            _contextMenuItems.Add(menuItemSelectColumn.Name, menuItemSelectColumn);

            ToolStripMenuItem menuItemFilterBySelectedData = CreateToolStripMenuItem(GlobalConstants.menuItemFilterBySelectedData, GlobalConstants.menuItemFilterBySelectedData);
            _contextMenuItems.Add(menuItemFilterBySelectedData.Name, menuItemFilterBySelectedData);

            ToolStripMenuItem menuItemDistinctValues = CreateToolStripMenuItem(GlobalConstants.menuItemDistinctValues, GlobalConstants.menuItemDistinctValues);
            _contextMenuItems.Add(menuItemDistinctValues.Name, menuItemDistinctValues);

            ToolStripMenuItem menuItemRemoveFilter = CreateToolStripMenuItem(GlobalConstants.menuItemRemoveFilter, GlobalConstants.menuItemRemoveFilter);
            _contextMenuItems.Add(menuItemRemoveFilter.Name, menuItemRemoveFilter);

            ToolStripMenuItem menuItemSort = CreateToolStripMenuItem(GlobalConstants.menuItemSort, GlobalConstants.menuItemSort);
            _contextMenuItems.Add(menuItemSort.Name, menuItemSort);

            ToolStripMenuItem menuItemCopyToClipboard = CreateToolStripMenuItem(GlobalConstants.menuItemCopyToClipboard, GlobalConstants.menuItemCopyToClipboard);
            _contextMenuItems.Add(menuItemCopyToClipboard.Name, menuItemCopyToClipboard);

        }

        /// <summary>
        /// The base class only makes an empty dictionary; subclasses add their buttons with
        /// CreateButton.
        /// </summary>
        public virtual void CreateButtons()
        {
            _buttons = new Dictionary<string, System.Windows.Forms.Button>();
        }

        /// <summary>
        /// The base class only makes an empty dictionary; items for the side menu are added by
        /// subclasses.
        /// </summary>
        public virtual void CreateMenuStripItemsFromContexMenuItems()
        {
            _menuStripItems = new Dictionary<string, System.Windows.Forms.ToolStripItem>();
        }

        public virtual void CreateMenuStripItemsFromContextMenuItems(Dictionary<string, ToolStripItem> items)
        {
        }

        /// <summary>
        /// Walks the context menu items and their drop-downs to any depth, adding each to the UI
        /// instances of the command whose name equals its Tag. Run it after
        /// AddCommandsToCommandManager and CreateContextMenuItems. Each item reached needs a
        /// non-null Tag, since Tag.ToString() is called on it.
        /// </summary>
        public virtual void AssignMenuStripItemInstancesToCommandUiInstances()
        {            
            if (_contextMenuItems != null && _contextMenuItems.Count > 0)
            {
                foreach (var contextMenuItem in _contextMenuItems)
                {
                    if (contextMenuItem.Value != null)
                    {
                        if (contextMenuItem.Value is ToolStripMenuItem)
                        {
                            if (_commandManager.Commands.ContainsKey(contextMenuItem.Value.Tag.ToString()))
                                _commandManager.Commands[contextMenuItem.Value.Tag.ToString()].UIInstances.Add(contextMenuItem.Value);

                            if (contextMenuItem.Value is ToolStripMenuItem)
                            {
                                ToolStripMenuItem menuStripItem = contextMenuItem.Value as ToolStripMenuItem;
                                if (menuStripItem != null &&
                                    menuStripItem.DropDownItems != null &&
                                    menuStripItem.DropDownItems.Count > 0)
                                {
                                    AssignMenuStripItemInstancesToCommandUiInstances(menuStripItem.DropDownItems );
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursive step shared by both menu walks. For example, an item tagged "X" that holds two
        /// drop-down items tagged "Y" and "Z" binds itself to command X, then this method binds Y
        /// and Z, then descends further if those have drop-downs.
        /// </summary>
        private void AssignMenuStripItemInstancesToCommandUiInstances(ToolStripItemCollection toolStripItemCollection)
        {
            if (toolStripItemCollection != null && toolStripItemCollection.Count > 0)
            {
                foreach (ToolStripItem menuStripItem in toolStripItemCollection)
                {
                    if (_commandManager.Commands.ContainsKey(menuStripItem.Tag.ToString()))
                        _commandManager.Commands[menuStripItem.Tag.ToString()].UIInstances.Add(menuStripItem);

                    if (menuStripItem is ToolStripMenuItem)
                    {
                        ToolStripMenuItem cM = menuStripItem as ToolStripMenuItem;
                        if (cM != null &&
                            cM.DropDownItems != null &&
                            cM.DropDownItems.Count > 0)
                        {
                            AssignMenuStripItemInstancesToCommandUiInstances(cM.DropDownItems);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds each non-null button to the command named by its Tag; buttons whose Tag names no
        /// registered command are left unbound.
        /// </summary>
        public virtual void AssignButtonInstancesToCommandUiInstances()
        {
            if (_buttons != null)
            {
                foreach (KeyValuePair<string, Button> buttonPair in _buttons)
                {
                    if (buttonPair.Value != null
                        && buttonPair.Value != null && _commandManager.Commands.ContainsKey(buttonPair.Value.Tag.ToString()))
                        _commandManager.Commands[buttonPair.Value.Tag.ToString()].UIInstances.Add(buttonPair.Value);
                }
            }
        }

        public virtual void AssignMenuStripInstancesToCommandUiInstances()
        {
            if (_menuStripItems != null && _menuStripItems.Count > 0)
            {
                AssignMenuStripItemsToCommandUiInstances(_menuStripItems);
            }
        }

        /// <summary>
        /// Same walk as for the context menu, applied to the side menu items, recursing through the
        /// private drop-down method.
        /// </summary>
        private void AssignMenuStripItemsToCommandUiInstances(Dictionary<string, ToolStripItem> menuStripItems)
        {
            if (menuStripItems != null && menuStripItems.Count > 0)
            {
                foreach (var menuStripItem in menuStripItems)
                {
                    if (menuStripItem.Value != null
                        && menuStripItem.Value != null)
                    {
                        if (_commandManager.Commands.ContainsKey(menuStripItem.Value.Tag.ToString()))
                            _commandManager.Commands[menuStripItem.Value.Tag.ToString()].UIInstances.Add(menuStripItem.Value);

                        if (menuStripItem.Value is ToolStripMenuItem)
                        {
                            ToolStripMenuItem cM = menuStripItem.Value as ToolStripMenuItem;
                            if (cM != null && 
                                cM.DropDownItems != null &&
                                cM.DropDownItems.Count > 0)
                            {
                                AssignMenuStripItemInstancesToCommandUiInstances(cM.DropDownItems);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The list gives both which items to insert and their order. Blank entries are skipped,
        /// the separator constant adds a fresh separator, and names not in the dictionary are
        /// ignored. For example, [Sort, Separator, "unknown", CopyToClipboard] yields Sort, a
        /// separator, then CopyToClipboard. A ToolStripItem belongs to one strip at a time, so
        /// adding it here moves it from any strip it was on.
        /// </summary>
        public virtual void InsertToolStripItemsToContextMenu(ContextMenuStrip contextMenu, List<string> commandsToInsertAndTheirOrder)
        {
            if (contextMenu != null && _contextMenuItems != null && _contextMenuItems.Count > 0)
            {
                foreach (string command in commandsToInsertAndTheirOrder)
                {
                    if (! string.IsNullOrWhiteSpace(command))
                    {
                        if (command == GlobalConstants.menuItem_Separator)
                            contextMenu.Items.Add(CreateToolStripSeparator());
                        else if (_contextMenuItems.ContainsKey(command))
                            contextMenu.Items.Add(_contextMenuItems[command]);
                    }
                }
            }
        }

        /// <summary>
        /// Adds all buttons in the dictionary's enumeration order, because no order list is taken;
        /// nothing happens if the panel is null or there are no buttons.
        /// </summary>
        public virtual void InsertButtonsToFlowLayoutPanel(FlowLayoutPanel flowLayoutPanel)
        {
            if (flowLayoutPanel != null && _buttons != null && _buttons.Count > 0)
                flowLayoutPanel.Controls.AddRange(_buttons.Values.ToArray());
        }

        /// <summary>
        /// Same rules as the context menu insertion, applied to the side menu; it does nothing
        /// until CreateSideMenuPlaceHolder has created menuStrip.
        /// </summary>
        public virtual void InsertMenuStripItemsToMenuStripControl(List<string> commandsOrder)
        {
            if (menuStrip != null && _menuStripItems != null && _menuStripItems.Count > 0)
            {
                foreach (string commandName in commandsOrder)
                {
                    if (!string.IsNullOrWhiteSpace(commandName))
                    {
                        if (commandName == GlobalConstants.menuItem_Separator)
                            menuStrip.Items.Add(CreateToolStripSeparator());
                        else if (_menuStripItems.ContainsKey(commandName))
                            menuStrip.Items.Add(_menuStripItems[commandName]);
                    }
                }
            }
        }

        /// <summary>
        /// The counter is raised before naming, so the first separator is "toolStripSeparator1" and
        /// the third is "toolStripSeparator3".
        /// </summary>
        public ToolStripSeparator CreateToolStripSeparator()
        {
            toolStripSeparatorsCount++;
            ToolStripSeparator toolStripSeparator = new ToolStripSeparator();
            toolStripSeparator.Name = "toolStripSeparator" + toolStripSeparatorsCount.ToString();
            toolStripSeparator.Size = new System.Drawing.Size(207, 6);

            return toolStripSeparator;
        }

        /// <summary>
        /// An explicit text wins. If none is given, the text is looked up by mlCode, or by name
        /// when mlCode is blank. For example, name "A" with mlCode "" looks up "A", while mlCode
        /// "B" looks up "B". commandName becomes the Tag used for command binding.
        /// </summary>
        public static ToolStripMenuItem CreateToolStripMenuItem(string name, string commandName, string mlCode = "", string text = "")
        {
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem.Name = name;
            toolStripMenuItem.Tag = commandName;
            toolStripMenuItem.Size = new System.Drawing.Size(210, 22);

            if (!string.IsNullOrWhiteSpace(text))
                toolStripMenuItem.Text = text;
            else
                toolStripMenuItem.Text = Ac.Mui.Localization.GetString(string.IsNullOrWhiteSpace(mlCode) ? name : mlCode);

            return toolStripMenuItem;
        }

        /// <summary>
        /// Text resolves the same way as for menu items. The button auto-sizes, fills its cell and
        /// is at least 80 by 23, and its Tag holds the command name.
        /// </summary>
        public static Button CreateButton(string name, string commandName, string mlCode = "", string text = "")
        {
            Button button = new Button();
            button.Name = name;
            button.Tag = commandName;
            button.AutoSize = true;
            button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            button.FlatStyle = FlatStyle.Flat;
            button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            button.Dock = DockStyle.Fill;

            button.MinimumSize = new System.Drawing.Size(80, 23);
            if (!string.IsNullOrWhiteSpace(text))
                button.Text = text;
            else
                button.Text = Ac.Mui.Localization.GetString(string.IsNullOrWhiteSpace(mlCode) ? name : mlCode);
            
            button.UseVisualStyleBackColor = true;

            return button;
        }
        /// <summary>
        /// With addArrow the item shows the arrow image to the right of its text, unscaled, as used
        /// for items that open a submenu.
        /// </summary>
        public static ToolStripMenuItem CreatMenuStripItem(string name, string commandName, string mlCode = "", bool addArrow = false, string text = "")
        {
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem.AutoSize = true;
            toolStripMenuItem.Name = name;
            toolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            if (!string.IsNullOrWhiteSpace(text))
                toolStripMenuItem.Text = text;
            else
                toolStripMenuItem.Text = Ac.Mui.Localization.GetString(string.IsNullOrWhiteSpace(mlCode) ? name : mlCode);
            toolStripMenuItem.Tag = commandName;
            if (addArrow)
            {
                toolStripMenuItem.Image = GalleTor.Revit.Extentions.Properties.Resources.menuArrow;
                toolStripMenuItem.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
                toolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            }
            toolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            toolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;

            return toolStripMenuItem;
        }

        /// <summary>
        /// Copies name, text and tag into a new item instead of reusing the original, which may
        /// already belong to another strip. The Tag becomes its string form, so menuItem.Tag must
        /// be non-null.
        /// </summary>
        public static ToolStripMenuItem CreatMenuStripItemFromToolStripItem(ToolStripMenuItem menuItem, bool addArrow = false)
        {
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem.AutoSize = true;
            // For example, "menuItemSort" becomes "stripMenuItemSort", which keeps side menu names
            // apart from context menu names.
            toolStripMenuItem.Name = menuItem.Name.Replace("menuItem", "stripMenuItem");
            toolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            toolStripMenuItem.Text = menuItem.Text;
            toolStripMenuItem.Tag = menuItem.Tag.ToString();

            if (addArrow)
            {
                toolStripMenuItem.Image = GalleTor.Revit.Extentions.Properties.Resources.menuArrow;
                toolStripMenuItem.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
                toolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            }
            toolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            toolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;

            // Drop-downs are copied only when addArrow is true, so a copy made without an arrow
            // has no submenu. Each child gets an arrow exactly when it has children of its own,
            // and every drop-down item must be a ToolStripMenuItem for the foreach cast to
            // succeed.
            if (addArrow)
            {
                foreach (ToolStripMenuItem item in menuItem.DropDownItems)
                {
                    ToolStripMenuItem dropDownItem = 
                        CreatMenuStripItemFromToolStripItem(item, 
                        item.DropDownItems != null && item.DropDownItems.Count > 0 ?  true: false);
                    toolStripMenuItem.DropDownItems.Add(dropDownItem);
                }
            }

            return toolStripMenuItem;
        }

        /// <summary>
        /// Empty hook called when the grid selection changes; subclasses override it, for example
        /// to enable or disable commands.
        /// </summary>
        public virtual void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets Enabled on every registered command in the registry.
        /// </summary>
        public void EnableAllCommands(bool enable)
        {
            foreach (KeyValuePair<string, Command> pair in _commandManager.Commands.Commands)
            {
                pair.Value.Enabled = enable;
            }
        }

        public virtual void HideCommands()
        {
        }

        /// <summary>
        /// Both steps run only on a non-empty collection: hidden separators are shown first, then
        /// the redundant ones are cleared. Any exception from either call is swallowed, so the menu
        /// stays as far as the calls got.
        /// </summary>
        protected void HideRedundantSeparators(ToolStripItemCollection toolStripItemCollection)
        {
            try
            {
                if (toolStripItemCollection != null && toolStripItemCollection.Count > 0)
                    GuiControlUtils.UnhideSeparators(toolStripItemCollection);

                if (toolStripItemCollection != null && toolStripItemCollection.Count > 0)
                    GuiControlUtils.ClearOutMenuStripFromRedundantToolStripSeparators(toolStripItemCollection);

            }
            catch { }
        }
        /// <summary>
        /// A name with no registered command is ignored.
        /// </summary>
        public void EnableCommand(string commandName, bool enable)
        {
            if (_commandManager.Commands.ContainsKey(commandName))
                _commandManager.Commands[commandName].Enabled = enable;
        }

        /// <summary>
        /// Unknown names are ignored, and any exception raised while setting Visible is swallowed.
        /// </summary>
        protected void SetVisibleCommand(string commandName, bool visible)
        {
            try
            {
                if (_commandManager.Commands.ContainsKey(commandName))
                    _commandManager.Commands[commandName].Visible = visible;
            }
            catch { };
        }

        /// <summary>
        /// Matches the EventHandler signature and does nothing, for items that need a handler but
        /// no action.
        /// </summary>
        public virtual void EmptyCommandHandler(object sender, EventArgs e)
        {
        }

        #endregion Public Methods and Operators
    }
}
