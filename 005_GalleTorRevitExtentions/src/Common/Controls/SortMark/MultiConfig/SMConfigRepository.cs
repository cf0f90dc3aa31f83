/*
 * Keeps the sort-mark configurations for one Revit category as files in a per-category subfolder,
 * and exposes them as a sorted list for a selection UI. The constructor fixes the folder, reads
 * the stored default name and calls ReLoad. ReLoad reads the files, keeps those that match the
 * category, adds a placeholder entry and prepares each item. Save, New, Rename and Delete act on
 * files in that folder, and callers reload afterwards to refresh Configurations. GetDefaultConfig
 * and SetDefaultConfig share the default held in _defaultConfigInfo, which is matched by
 * configuration name, not by GUID.
 */
namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.MultiConfig
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using SelvaRa;
    using GalleTor.ElementUtils;
    using GalleTor.Revit.Extentions.Common.ConfigurationFiles;
    using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
    using GalleTor.Utilities;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    public class SMConfigRepository : IConfigurationFilesRepository<SMConfig>
    {
        private string _path;
        private string _parameterName;
        private Category _category;

        /// <summary>
        ///     UIApplication
        /// </summary>
        /// <defaultValue>
        ///     null
        /// </defaultValue>
        public UIApplication _uiApp;

        private IEnumerable<DeserializedObjectFromFile<SMConfig>> _configurations;

        private DefaultConfigurationNameProvider _defaultConfigInfo;


        public SMConfigRepository(string path, Category category, string parameterName)
        {
            try
            {
                _parameterName = parameterName;
                _category = category;
                // The subfolder is named after the category's built-in enum value, so each
                // category keeps separate files. CreateDirectory does nothing when the folder
                // already exists.
                _path = Path.Combine(path, CategoryUtils.GetBuiltInCategory(category).ToString());
                Directory.CreateDirectory(_path);

                // The default name is read once here, and SetDefaultConfig later updates and
                // persists this same object.
                _defaultConfigInfo = DefaultConfigurationNameProvider.GetDefaultConfigInfo(_path);


                ReLoad();
            }
            catch
            {
            }
        }

        public void ReLoad()
        {
            var seriProvider = new SerializedTypeProvider(_path);
            _configurations = seriProvider.GetObjectsAndFileInfoFromPath<SMConfig>();
            // Files stored for other categories in the same folder are dropped by comparing
            // integer category ids.
            _configurations = _configurations.Where(x => x.Item.CategoryId == _category.Id.IntegerValue);
            // The placeholder has GUID "-1", the localized prompt as its name and an empty file
            // path. GetDefaultConfig uses the GUID to skip it.
            var item = new SMConfig(_category, _parameterName);
            item.ConfigurationName = Localization.GetString("globalCaptionPleaseSelectConfiguration");
            item.ConfigurationGUID = "-1";
            // Where, Concat and OrderBy are deferred, so every enumeration of Configurations
            // re-runs the filter and the sort over the provider's result. The placeholder is
            // sorted by its localized text like any other name.
            _configurations = _configurations.Concat(new[] {new DeserializedObjectFromFile<SMConfig>(item, "")})
                .OrderBy(x => x.Item.ConfigurationName);

            foreach (var configuration in _configurations)
            {
                // Every item, the placeholder included, is given the parameter name passed to the
                // constructor, whatever its file stored. A failing SetData is ignored, so one item
                // cannot stop the rest from being prepared.
                configuration.Item.PredefinedParameters.ParameterSortMark.InternalName = _parameterName;
                try
                {
                    configuration.Item.SetData(_uiApp);
                }
                catch
                {
                }
            }
        }

        public IEnumerable<DeserializedObjectFromFile<SMConfig>> Configurations => _configurations;


        public void Save(DeserializedObjectFromFile<SMConfig> item)
        {
            try
            {
                // Save writes to the path derived from the item's current name, not to
                // FileInformation. Items without file information are not written at all.
                if (item != null && item.FileInformation != null)
                {
                    item.Item.Save(GetFullPath(item.Item.GetConfigurationFileName()));
                }
            }
            catch
            {
            }
        }


        public void Delete(DeserializedObjectFromFile<SMConfig> item)
        {
            try
            {
                if (item != null && item.FileInformation != null)
                {
                    item.FileInformation.Delete();
                }
            }
            catch
            {
            }
        }

        public DeserializedObjectFromFile<SMConfig> New(DeserializedObjectFromFile<SMConfig> itemFrom,
            string configurationName)
        {
            try
            {
                if (itemFrom != null)
                {
                    // The source is first saved under the new name and then read back, so the
                    // result carries file information for the new file. Only then are its name,
                    // parameter and a fresh GUID set and saved again. If any step fails or the
                    // read returns null, the source item is returned unchanged.
                    var newPath = GetFullPath(itemFrom.Item.GetConfigurationFileName(configurationName));
                    itemFrom.Item.Save(newPath);
                    var item = SerializedTypeProvider.GetObjectAndFileInfoFromFullPath<SMConfig>(newPath);
                    if (item != null)
                    {
                        item.Item.ConfigurationName = configurationName;
                        item.Item.PredefinedParameters.ParameterSortMark.InternalName =
                            itemFrom.Item.PredefinedParameters.ParameterSortMark.InternalName;
                        item.Item.ConfigurationGUID = Guid.NewGuid().ToString();
                        item.Item.Save(newPath);
                        return item;
                    }
                }
            }
            catch
            {
            }

            return itemFrom;
        }

        public string GetFullPath(string fileName)
        {
            return Path.Combine(_path, fileName);
        }

        public DeserializedObjectFromFile<SMConfig> GetDefaultConfig()
        {
            try
            {
                // Example: with "A", "B" and the placeholder loaded and a stored default of "C",
                // nothing matches, so the fallback returns "A", the first non-placeholder in name
                // order. With no files loaded it returns null.
                var c = Configurations.FirstOrDefault(x => x.Item.ConfigurationName == _defaultConfigInfo.ConfigurationName);

                if (c != null)
                {
                    return c;
                }
            }
            catch
            {
            }

            return Configurations.FirstOrDefault(x => x.Item.ConfigurationGUID != "-1");
        }

        public void SetDefaultConfig(DeserializedObjectFromFile<SMConfig> item)
        {
            try
            {
                _defaultConfigInfo.ConfigurationName = item.Item.ConfigurationName;
                _defaultConfigInfo.Persist();
            }
            catch
            {
            }
        }


        /// <summary>
        /// The name is changed first so the file name is derived from the new name. The old file is
        /// deleted only after the new one is written. If the delete fails, the new file is still
        /// kept.
        /// </summary>
        public void Rename(DeserializedObjectFromFile<SMConfig> itemFrom, string newName)
        {
            try
            {
                if (itemFrom != null)
                {
                    itemFrom.Item.ConfigurationName = newName;
                    var newPath = GetFullPath(itemFrom.Item.GetConfigurationFileName());
                    itemFrom.Item.Save(newPath);

                    try
                    {
                        // The old file is kept when the new name maps to the same full path,
                        // ignoring case. Renaming only the letter case therefore does not delete
                        // the file just written.
                        if (!string.Equals(itemFrom.FileInformation.FullName, Path.GetFullPath(newPath),
                                StringComparison.OrdinalIgnoreCase))
                        {
                            itemFrom.FileInformation.Delete();
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }
    }
}
