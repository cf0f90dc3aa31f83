using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.BIDGUI.CommandManager
{
    /// <summary>
    /// Commands keyed by tag. Adding a command attaches it to this list's manager.
    /// </summary>
    public class CommandList
    {
        /// <summary>
        /// The commands, keyed by their tag
        /// </summary>
        public Dictionary<string, Command> Commands
        {
            get { return _commands; }
            // A replacement dictionary is used as is, and its commands get no Manager assigned.
            set { _commands = value; }
        }

        private CommandManager _commandManager;
        private Dictionary<string, Command> _commands = new Dictionary<string, Command>();

        public CommandList(CommandManager commandManager)
        {
            Manager = commandManager;
        }

        public void Add(Command command)
        {
            // Manager is set before the insert, so it stays set even if Add throws. The insert
            // throws ArgumentException for a duplicate tag and ArgumentNullException for a null
            // tag.
            command.Manager = Manager;
            _commands.Add(command.Tag, command);
        }

        /// <summary>
        /// Indexer to retrieve a command by name
        /// </summary>
        /// <param name="commandName">Name of the command to retrieve</param>
        /// <returns>The command object</returns>
        public Command this[string commandName]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown tag, so check ContainsKey first.
                return _commands[commandName];
            }
        }

        public bool ContainsKey(string commandName)
        {
            return Commands.ContainsKey(commandName);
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
    }
}
