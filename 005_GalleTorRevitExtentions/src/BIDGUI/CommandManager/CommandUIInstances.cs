/*
 * Holds the UI controls bound to one command; adding a control through CollectionBase triggers
 * OnInsertComplete, which hands it to the manager's executor for its type so its clicks run the
 * command.
 */
using System.Collections.Generic;
using GalleTor.DebugUtilities;

namespace GalleTor.Revit.Extentions.BIDGUI.CommandManager
{
    /// <summary>
    /// Collection CollectionBase for the instances of a command
    /// </summary>
    public class CommandUIInstances : System.Collections.CollectionBase
    {
        private Command _command;

        internal CommandUIInstances(Command command)
        {
            _command = command;
        }

        public void Add(object instance)
        {
            List.Add(instance);
        }

        public void Add(object[] items)
        {
            foreach(var item in items)
            {
                Add(item);
            }
        }

        public void Remove(object instance)
        {
            List.Remove(instance);
        }

        public object this[int index]
        {
            get
            {
                return List[index];
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            // Requires the command's Manager to be set and an executor registered for the
            // control's type before insertion.
            _command.Manager.GetExecutor(value).InstanceAdded(value, _command);
        }

    }
}
