using System;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using System.Windows;
using Ac.Products;
using Ac.Gui;
using System.Windows.Forms.VisualStyles;
using GalleTor.Revit.Extentions.BIDGUI.CommandManager;

namespace GalleTor.Revit.Extentions.BIDGUI.CommandManager
{
    #region Class Command

    /// <summary>
    /// Holds the delegates that are called when the command is updated or executed.
    /// <remarks>This command is attached to (and exposed by) instances of <see cref="CommandUIInstances"/>.
    /// The later is a collection of button, menu or any similar instances that whant to attact to the same action</remarks>
    /// </summary>
    public class Command
    {
        #region Variables

        /// <summary>
        /// Set by CommandList.Add. It must be set before any control is linked or Enabled/Visible
        /// is changed, because both look up executors through it.
        /// </summary>
        private CommandManager _commandManager;
        private CommandUIInstances _commandUIInstances;
        private string _tag;

        /// <summary>
        /// Starts disabled and visible. These values reach controls only when the Enabled or
        /// Visible setter runs.
        /// </summary>
        public bool enabled = false;
        public bool visible = true;

        #endregion

        #region Properties

        /// <summary>
        /// The Unique Identifier of that command
        /// </summary>
        public string Tag
        {
            get { return _tag; }
        }

        /// <summary>
        /// The Manager to which it is assigned
        /// </summary>
        public CommandManager Manager
        {
            get
            {
                return _commandManager;
            }
            set
            {
                _commandManager = value;
            }
        }

        /// <summary>
        /// Collection of interface items associated with this command.
        /// </summary>
        public CommandUIInstances UIInstances
        {
            get { return _commandUIInstances; }
        }

        #endregion
        
        public delegate void UpdateHandler(Command cmd);
        public event UpdateHandler OnUpdate;

        public delegate void ExecuteHandler(object sender, EventArgs e);
        public event ExecuteHandler OnExecute;

        /// <summary>
        /// Either handler may be null. Adding null leaves the event with no subscribers, and
        /// Execute or ProcessUpdates then do nothing.
        /// </summary>
        public Command(string tag, ExecuteHandler handlerExecute, UpdateHandler handlerUpdate = null)
        {
            _commandUIInstances = new CommandUIInstances(this);

            _tag = tag;

            OnUpdate += handlerUpdate;
            OnExecute += handlerExecute;
        }

        public void Execute(object sender, EventArgs e)
        {
            if (OnExecute != null)
                OnExecute(sender, e);
        }

        internal void ProcessUpdates()
        {
            if (OnUpdate != null)
            {
                OnUpdate(this);
            }
        }

        /// <summary>
        /// Enables or disables the button.
        /// When disabled, the button appears grayed out and will not respond to mouse clicks.
        /// When enabled, the button appears normal and will respond to mouse clicks.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // The getter returns this stored value, not the controls' state. Controls linked
                // later keep their own Enabled state until this is set again.
                enabled = value;
                foreach (object item in _commandUIInstances)
                {
                    // An executor must be registered for each linked control's exact runtime type
                    // name. An instance of a Button subclass does not match the Button entry.
                    Manager.GetExecutor(item).Enable(item, enabled);
                }
            }
        }

        /// <summary>
        /// Sets a value that indicates whether the control is displayed, this is different from <see cref="Enabled"/>, grayed out and not responding to clicks
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
                foreach (object item in _commandUIInstances)
                {
                    Manager.GetExecutor(item).SetVisible(item, visible);
                }
            }
        }

        public override string ToString()
        {
            return Tag;
        }

    }
    #endregion
}
