/*
 * Keeps a list of named rename setups that is read from and written to an XML file at
 * ConfigFilePath. OpenConfiguration always returns an object, falling back to an empty one bound
 * to the path when reading fails or yields nothing. Setups are matched by ConfigGuid, not by name.
 * An update either overwrites the matching entry's name and parts or appends the setup. Removal
 * also clears CurrentConfigGuid when it pointed at the removed setup, and saving sorts the setups
 * by name before writing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Autodesk.Revit.DB;

using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;

namespace GalleTor.Revit.Extentions.BIDGUI.Forms.NamingConfiguration
{
    public class RenameConfiguration
    {
        #region Properties

        public string ConfigFilePath { get; set; }
        public string CurrentConfigGuid;
        public List<RenameConfig> RenameConfigs;

        #endregion

        #region Constructor

        public RenameConfiguration() { }
        public RenameConfiguration(string configFilePath)
        {
            ConfigFilePath = configFilePath;
        }

        #endregion

        #region Static methods

        public static RenameConfiguration OpenConfiguration(string configFilePath)
        {
            RenameConfiguration rc = null;
            try
            {
                
                rc = Utilities.ApplicationData.DeserializeXml(typeof(RenameConfiguration), configFilePath) as RenameConfiguration;
            }
            catch
            {
                rc = null;
            }

            if (rc == null)
            {
                // The fallback has RenameConfigs and CurrentConfigGuid still null, so callers must
                // handle a missing list.
                rc = new RenameConfiguration(configFilePath);
            }

            return rc;
        }

        #endregion


        #region Methods

        public void SaveConfiguration()
        {
            try
            {
                if (this.RenameConfigs != null && this.RenameConfigs.Count > 0)
                {
                    // Sorting here means the file, and this object after saving, holds the setups
                    // in name order rather than insertion order.
                    this.RenameConfigs = this.RenameConfigs.OrderBy(x => x.Name).ToList();
                }
                
                // A serialization failure is shown, so a setup that was not written is not taken
                // for saved.
                Utilities.ApplicationData.SerializeXml(this, this.ConfigFilePath);
            }
            catch (System.Exception ex)
            {
                // The error is only shown and not rethrown, so the caller cannot tell from a
                // return value that the write failed.
                Utilities.MessageBoxUtilities.ShowTextError(ex.Message);
            }
        }

        public List<string> GetConfigNames()
        {
            List<string> configNames = new List<string>();
            if (this.RenameConfigs != null)
            {
                foreach (RenameConfig config in this.RenameConfigs)
                {
                    // Null entries and blank names are skipped, so the result can be shorter than
                    // RenameConfigs; duplicate names are kept.
                    if (config != null && !string.IsNullOrWhiteSpace(config.Name))
                    {
                        configNames.Add(config.Name);
                    }
                }
            }

            return configNames;
        }

        /// <summary>
        /// When an entry with the same ConfigGuid exists, its Name and RenameParts are overwritten,
        /// and the same RenameParts list object becomes shared by both setups. Otherwise the given
        /// setup itself is appended.
        /// </summary>
        internal void UpdateRenameCofig(RenameConfig renameConfigSelected)
        {
            if (this.RenameConfigs == null)
            {
                this.RenameConfigs = new List<RenameConfig>();
                this.RenameConfigs.Add(renameConfigSelected);
                return;
            }
            
            bool isExist = false;
            foreach (RenameConfig config in this.RenameConfigs) {
                // Only the first matching entry is updated because of the break below.
                if (config.ConfigGuid == renameConfigSelected.ConfigGuid) {
                    isExist = true;

                    config.Name = renameConfigSelected.Name;
                    config.RenameParts = renameConfigSelected.RenameParts;
                    break;
                }
            }
            
            if (!isExist) {
                this.Add(renameConfigSelected);
            }

        }

        internal void RemoveItemFromConfig(RenameConfig renameConfigSelected) {
            if (this.RenameConfigs != null && this.RenameConfigs.Count > 0) {
                // A new list is built that drops every entry with this GUID, not just the first.
                this.RenameConfigs = this.RenameConfigs.Where(config => config.ConfigGuid != renameConfigSelected.ConfigGuid).ToList();
            }

            // This runs even when the list is empty or missing, so a stale current selection is
            // still cleared.
            if (this.CurrentConfigGuid == renameConfigSelected.ConfigGuid)
            {
                this.CurrentConfigGuid = string.Empty;
            }
        }


        /// <summary>
        /// Copies Name and RenameParts into the first entry of the binding list whose GUID matches.
        /// Nothing happens when either argument is null or no GUID matches.
        /// </summary>
        internal static void UpdateConfigInList(RenameConfig renameConfigSelected, ref BindingList<RenameConfig> renameConfigs) {
            if (renameConfigSelected != null && renameConfigs != null) {
                foreach (RenameConfig config in renameConfigs) {
                    if (config.ConfigGuid == renameConfigSelected.ConfigGuid) {
                        config.Name = renameConfigSelected.Name;
                        config.RenameParts = renameConfigSelected.RenameParts;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the BindingList overload, this copies only RenameParts and leaves the entry's
        /// Name unchanged.
        /// </summary>
        internal static void UpdateConfigInList(RenameConfig renameConfigSelected, ref List<RenameConfig> renameConfigs)
        {
            if (renameConfigSelected != null && renameConfigs != null)
            {
                foreach (RenameConfig config in renameConfigs)
                {
                    if (config.ConfigGuid == renameConfigSelected.ConfigGuid)
                    {
                        config.RenameParts = renameConfigSelected.RenameParts;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds without checking for an existing GUID, so calling it directly can create
        /// duplicates.
        /// </summary>
        internal void Add(RenameConfig newConfig)
        {
            if (this.RenameConfigs == null)
            {
                this.RenameConfigs = new List<RenameConfig>();
            }

            this.RenameConfigs.Add(newConfig);

        }
        #endregion

    }

    public class RenameConfig
    {

        #region Properties

        /// <summary>
        /// Read-only view of Name. It has a getter only, while the fields below are public and
        /// writable.
        /// </summary>
        public string ConfigName
        {
            get { return this.Name; }
        }

        public string Name = string.Empty;
        public string ConfigGuid = string.Empty;
        public List<ParameterInfoRename> RenameParts;

        #endregion

        #region Constructor

        public RenameConfig()
        {
            // Each construction draws a fresh GUID, so two setups made separately have different
            // ConfigGuid values even when their names match.
            this.ConfigGuid = System.Guid.NewGuid().ToString();
        }

        public RenameConfig(string name) {
            this.ConfigGuid = System.Guid.NewGuid().ToString();
            this.Name = name;
        }

        #endregion
    }
}
