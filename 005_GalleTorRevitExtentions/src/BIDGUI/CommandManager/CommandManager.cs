/*
 * Ties commands, executors and menu controls together: commands live in a CommandList keyed by
 * tag, executors in a Hashtable keyed by control type name. Executors and commands must be
 * registered before AssignMenuStripItemInstancesToCommandUiInstances runs, because adding an item
 * to a command's UIInstances looks up the command's manager and the executor for the item's type,
 * which then hooks its clicks. Static helpers create and copy ToolStripMenuItems whose Tag holds a
 * command tag, and InsertMenuStripItemsToMenuStripControl places them on a MenuStrip in a given
 * order with separators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Autodesk.Revit.UI;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Ac.Gui;
using GalleTor.DebugUtilities;

namespace GalleTor.Revit.Extentions.BIDGUI.CommandManager
{
    public class CommandManager
    {
        /// <summary>
        /// Table of command executors, keyed by the type name of the UI control they handle
        /// </summary>
        public Hashtable CommandExecutors
        {
            get { return _commandExecutors; }
            set { _commandExecutors = value; }
        }
        /// <summary>
        /// Keys are strings from Type.ToString, such as "System.Windows.Forms.ToolStripMenuItem";
        /// values are CommandExecutor instances.
        /// </summary>
        private Hashtable _commandExecutors;
        private CommandList _commands; 

        public CommandList Commands
        {
            get { return _commands; }
            set { _commands = value; }
        }

        #region Constructor to the Manager
        public CommandManager()
        {
            // Passing this lets CommandList stamp the manager onto every command it receives,
            // which the command needs to look up executors.
            _commands = new CommandList(this);
            _commandExecutors = new Hashtable();
        }
        #endregion

        public void AddExecutor(object uiControl, CommandExecutor uiControlTypeCommandExecutor)
        {
            // Keys by the control's runtime type, so a subclass of Button gets a different key and
            // needs its own registration.
            this.AddExecutor(uiControl.GetType().ToString(), uiControlTypeCommandExecutor);
        }

        public void AddExecutor(string uiControlTypeName, CommandExecutor uiControlTypeCommandExecutor)
        {
            try
            {
                // The first executor registered for a type name is kept; later registrations for
                // the same name are ignored.
                if (!_commandExecutors.ContainsKey(uiControlTypeName))
                    _commandExecutors.Add(uiControlTypeName, uiControlTypeCommandExecutor);
            }
            catch { }
        }

        public CommandExecutor GetExecutor(object uiControl)
        {
            return GetExecutor(uiControl.GetType().ToString());
        }

        public CommandExecutor GetExecutor(string uiControlTypeName)
        {
            CommandExecutor commandExecutor = null;
            if (_commandExecutors.ContainsKey(uiControlTypeName))
                commandExecutor = _commandExecutors[uiControlTypeName] as CommandExecutor;
            // Null when no executor is registered for the name.
            return commandExecutor;
        }

        public void AddCommands(List<Command> splitCommands)
        {
            if (GalleTor.Utilities.CollectionUtils.IsNullOrEmptyIList(splitCommands) == false)
            {
                // Each command goes through CommandList.Add, which assigns this manager and
                // indexes it by Tag; a repeated tag makes the dictionary throw.
                splitCommands.ForEach(x=>AddCmds(x));
            }
        }

        /// <summary>
        /// Walks the given items and all their drop-down descendants; any item whose Tag string
        /// equals a command tag is added to that command's UIInstances. Items whose Tag matches no
        /// command are skipped, but their children are still searched.
        /// </summary>
        public void AssignMenuStripItemInstancesToCommandUiInstances(Dictionary<string, ToolStripMenuItem> menuItems)
        {
            if (menuItems != null && menuItems.Count > 0)
            {
                foreach (KeyValuePair<string, ToolStripMenuItem> item in menuItems)
                {
                    if (item.Value != null && item.Value != null)
                    {
                        if (Commands.ContainsKey(item.Value.Tag.ToString()))
                        {
                            Commands[item.Value.Tag.ToString()].UIInstances.Add(item.Value);
                        }
                        if (item.Value != null && item.Value.DropDownItems != null && item.Value.DropDownItems.Count > 0)
                        {
                            AssignMenuStripItemInstancesToCommandUiInstances(item.Value.DropDownItems);
                        }
                    }
                }
            }
        }

        private void AssignMenuStripItemInstancesToCommandUiInstances(ToolStripItemCollection toolStripItemCollection)
        {
            if (toolStripItemCollection != null && toolStripItemCollection.Count > 0)
            {
                foreach (ToolStripItem toolStripItem in toolStripItemCollection)
                {
                    // Separators from CreateToolStripSeparator have no Tag, so the null check
                    // skips them.
                    if (toolStripItem.Tag != null && Commands.ContainsKey(toolStripItem.Tag.ToString()))
                    {
                        Commands[toolStripItem.Tag.ToString()].UIInstances.Add(toolStripItem);
                    }
                    if (toolStripItem is ToolStripMenuItem)
                    {
                        ToolStripMenuItem stripMenuItem = toolStripItem as ToolStripMenuItem;
                        if (stripMenuItem != null && stripMenuItem.DropDownItems != null && stripMenuItem.DropDownItems.Count > 0)
                        {
                            AssignMenuStripItemInstancesToCommandUiInstances(stripMenuItem.DropDownItems);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds items in the order of commandsOrder: blank entries are skipped, the separator
        /// constant inserts a fresh separator, and names absent from the dictionary are skipped.
        /// For example ["File", separator, "Edit", separator] yields File, toolStripSeparator1,
        /// Edit, toolStripSeparator2.
        /// </summary>
        public void InsertMenuStripItemsToMenuStripControl(List<string> commandsOrder, MenuStrip menuStrip, Dictionary<string, ToolStripMenuItem> menuStripItems)
        {
            // Local counter, so separator names restart at toolStripSeparator1 on each call.
            int toolStripSeparatorsCount = 0;
            if (menuStrip != null && menuStripItems != null && menuStripItems.Count > 0)
            {
                foreach (string command in commandsOrder)
                {
                    if (string.IsNullOrWhiteSpace(command) == false)
                    {
                        if (command == GlobalConstants.menuItem_Separator)
                        {
                            menuStrip.Items.Add(CreateToolStripSeparator(ref toolStripSeparatorsCount));
                        }
                        else if (menuStripItems.ContainsKey(command))
                        {
                            menuStrip.Items.Add(menuStripItems[command]);
                        }
                    }
                }
            }
        }

        #region Commands Actions
        private void AddCmds(Command x)
        {
            Commands.Add(x);
        }
        #endregion

        #region ToolStrip Creation

        /// <summary>
        /// Creates a new ToolStripMenuItem with the specified attributes
        /// </summary>
        /// <param name="name">Name to given to the ToolStripMenuItem</param>
        /// <param name="commandName">The tag of the command the item is bound to</param>
        /// <param name="mlCode">The localization key of the text; the name is used when it is empty</param>
        /// <param name="text">The text to display; when empty the localized text is used</param>
        /// <returns></returns>
        public static ToolStripMenuItem CreateToolStripMenuItem(string name, string commandName, string mlCode = "", string text = "")
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem();
            menuItem.AutoSize = true;
            menuItem.Name = name;
            // The command tag that AssignMenuStripItemInstancesToCommandUiInstances later matches
            // against the command list.
            menuItem.Tag = commandName;
            menuItem.Size = new System.Drawing.Size(210, 22);
            // Precedence: explicit text, else localized mlCode, else localized name; e.g. name
            // "menuItemOpen" with no text or mlCode is looked up by "menuItemOpen".
            if (!string.IsNullOrWhiteSpace(text))
                menuItem.Text = text;
            else
                menuItem.Text = Ac.Mui.Localization.GetString(!string.IsNullOrWhiteSpace(mlCode) ? mlCode : name);
            menuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            return menuItem;
        }

        /// <summary>
        /// Builds a new item copying name, text and tag, not the source's event handlers; its link
        /// to a command comes from the copied Tag once it is assigned to UIInstances.
        /// </summary>
        public static ToolStripMenuItem CreatMenuStripItemFromToolStripItem(ToolStripMenuItem menuItem, bool addArrow = false)
        {
            ToolStripMenuItem stripMenuItem = new ToolStripMenuItem();
            stripMenuItem.AutoSize = true;
            // E.g. "menuItemOpen" becomes "stripMenuItemOpen"; every occurrence of "menuItem" is
            // replaced.
            stripMenuItem.Name = menuItem.Name.Replace("menuItem", "stripMenuItem");
            stripMenuItem.Size = new System.Drawing.Size(210, 22);
            stripMenuItem.Text = menuItem.Text;
            stripMenuItem.Tag = menuItem.Tag.ToString();
            if( addArrow )
            {
                stripMenuItem.Image = GalleTor.Revit.Extentions.Properties.Resources.menuArrow;
                stripMenuItem.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
                stripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            }
                
            stripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stripMenuItem.TextImageRelation = TextImageRelation.TextBeforeImage;
            // Children are copied only when addArrow is true, so a call with addArrow false
            // returns an item with no submenu; each copied child gets an arrow exactly when it has
            // children of its own.
            if( addArrow )
            {
                ToolStripMenuItem subitem;
                foreach ( ToolStripMenuItem item in menuItem.DropDownItems)
                {
                    subitem = CreatMenuStripItemFromToolStripItem(item, (item.DropDownItems != null && item.DropDownItems.Count > 0));
                    stripMenuItem.DropDownItems.Add(subitem);
                }
            }
            return stripMenuItem;
        }

        /// <summary>
        /// Passed by ref so each call advances the caller's count and keeps names unique within
        /// that sequence.
        /// </summary>
        public ToolStripSeparator CreateToolStripSeparator(ref int toolStripSeparatorsCount)
        {
            toolStripSeparatorsCount++;
            ToolStripSeparator toolStripSep = new ToolStripSeparator();
            toolStripSep.Name = "toolStripSeparator" + toolStripSeparatorsCount.ToString();
            toolStripSep.Size = new System.Drawing.Size(207, 6);
            return toolStripSep;
        }
        #endregion
    }
}
