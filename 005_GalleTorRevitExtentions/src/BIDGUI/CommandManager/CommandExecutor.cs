/*
 * Adapts concrete Windows Forms controls to commands: one executor per control type records which
 * Command each control belongs to, subscribes to the control's Click event, and sets Enabled and
 * Visible on request. CommandManager stores executors keyed by the control's full type name.
 * CommandUIInstances calls InstanceAdded when a control joins a command, and Command's Enabled and
 * Visible setters call Enable and SetVisible for every control in its collection. A click reaches
 * the executor's shared handler, which finds the command from the sender and runs Command.Execute.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.BIDGUI.CommandManager
{
    /// <summary>
    /// Abstract CommandExecutor class. The abstract methods must be implemented by any control.
    /// Each Control such as ToolStripMenuItem or Button has a subclass of this class that implements the Abstract methods
    /// </summary>
    public abstract class CommandExecutor
    {
        /// <summary>
        /// Full type name of the control class this executor serves; the subclasses set it to
        /// strings in the form Type.ToString produces, such as "System.Windows.Forms.Button".
        /// </summary>
        public string executorName = string.Empty;

        /// <summary>
        /// Maps each registered control instance to its Command; one executor is shared by all
        /// controls of its type, so a control maps to only one command, and Hashtable.Add throws if
        /// the same control is registered twice.
        /// </summary>
        protected Hashtable hashInstances = new Hashtable();

        protected CommandExecutor()
        {
        }

        public virtual void InstanceAdded(object item, Command cmd)
        {
            hashInstances.Add(item, cmd);
        }

        /// <summary>
        /// Returns null when the control was never registered or the stored value is not a Command.
        /// </summary>
        protected Command GetCommandForInstance(object item)
        {
            return hashInstances[item] as Command;
        }
        
        /// <summary>
        /// Implementations ignore items that are not of their control type rather than throwing.
        /// </summary>
        public abstract void Enable(object item, bool bEnable);
        public abstract void SetVisible(object item, bool visible);
    }

    #region Executor Classes
    /// <summary>
    /// CommandExecutor for ButtonCommand
    /// an instance already contains System.Windows.Forms.Button
    /// </summary>
    public class ButtonCommandExecutor : CommandExecutor
    {
        /// <summary>
        /// Hides the base field of the same name; the constructor copies the value into the base
        /// field so code holding a CommandExecutor reference reads the button type name.
        /// </summary>
        public new string executorName = "System.Windows.Forms.Button";
        public ButtonCommandExecutor()
        {
            base.executorName = executorName;
        }

        public override void InstanceAdded(object item, Command cmd)
        {
            Button button = item as Button;
            // Items of another type are neither subscribed nor recorded, so they never raise the
            // command.
            if (button != null) //if its a button
            {
                button.Click += new EventHandler(button_Click);
                base.InstanceAdded(item, cmd);
            }
        }

        public override void Enable(object item, bool bEnable)
        {
            Button button = item as Button;
            if (button != null)
            {
                button.Enabled = bEnable;
            }
        }

        public override void SetVisible(object item, bool visible)
        {
            Button button = item as Button;
            if (button != null)
            {
                button.Visible = visible;
            }
        }

        /// <summary>
        /// Shared by every registered button; the sender is the clicked button, which selects the
        /// command from the instance table.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            Command command = GetCommandForInstance(sender);
            command.Execute(sender, e);
        }
    }

    /// <summary>
    /// CommandExecutor for MenuItemCommand
    /// an instance already contains System.Windows.Forms.MenuItem
    /// </summary>
    public class MenuItemCommandExecutor : CommandExecutor
    {
        public new string executorName = "System.Windows.Forms.MenuItem";
        public MenuItemCommandExecutor()
        {
            base.executorName = executorName;
        }

        public override void InstanceAdded(object item, Command cmd)
        {
            MenuItem menuItem = item as MenuItem;
            if (menuItem != null)
            {
                // Same pattern as the button executor: subscribe once per registration, then
                // record the mapping.
                menuItem.Click += new EventHandler(menuItem_Click);
                base.InstanceAdded(item, cmd);
            }
        }

        public override void Enable(object item, bool bEnable)
        {
            MenuItem menuItem = item as MenuItem;
            if (menuItem != null)
            {
                menuItem.Enabled = bEnable;
            }
        }

        public override void SetVisible(object item, bool visible)
        {
            MenuItem menuItem = item as MenuItem;
            if (menuItem != null)
            {
                menuItem.Visible = visible;
            }
        }

        private void menuItem_Click(object sender, EventArgs e)
        {
            Command command = GetCommandForInstance(sender);
            command.Execute(sender, e);
        }
    }

    /// <summary>
    /// Unlike the other two executors, this one also applies Enable and SetVisible to nested
    /// drop-down items.
    /// </summary>
    public class ToolStripMenuItemCommandExecutor : CommandExecutor
    {
        public new string executorName = "System.Windows.Forms.ToolStripMenuItem";
        public ToolStripMenuItemCommandExecutor()
        {
            base.executorName = executorName;
        }

        public override void InstanceAdded(object item, Command cmd)
        {
            ToolStripMenuItem menuItem = item as ToolStripMenuItem;
            if (menuItem != null)
            {
                menuItem.Click += new EventHandler(menuItem_Click);
                base.InstanceAdded(item, cmd);
            }
        }

        public override void Enable(object item, bool bEnable)
        {
            ToolStripMenuItem menuItem = item as ToolStripMenuItem;
            if (menuItem != null)
            {
                menuItem.Enabled = bEnable;
                // Recurses through every level of DropDownItems, so disabling a top-level item
                // also disables its whole submenu, e.g. File, Export and PDF all follow the File
                // command's state.
                if( menuItem.DropDownItems != null && menuItem.DropDownItems.Count > 0)
                {
                    ToolStripMenuItem subMenu;
                    foreach( var temp in menuItem.DropDownItems)
                    {
                        subMenu = (ToolStripMenuItem)temp;
                        Enable(subMenu, bEnable);
                    }
                }
            }
        }

        public override void SetVisible(object item, bool visible)
        {
            ToolStripMenuItem menuItem = item as ToolStripMenuItem;
            if (menuItem != null)
            {
                // Visibility propagates down the drop-down tree the same way as Enable.
                menuItem.Visible = visible;
                if( menuItem.DropDownItems != null && menuItem.DropDownItems.Count > 0)
                {
                    ToolStripMenuItem subMenu;
                    foreach( var temp in menuItem.DropDownItems)
                    {
                        subMenu = (ToolStripMenuItem)temp;
                        SetVisible(subMenu, visible);
                    }
                }
            }
        }

        private void menuItem_Click(object sender, EventArgs e)
        {
            Command command = GetCommandForInstance(sender);
            command.Execute(sender, e);
        }
    }

    #endregion
}
