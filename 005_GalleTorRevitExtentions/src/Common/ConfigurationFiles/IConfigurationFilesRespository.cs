/*
 * Two generic contracts for repositories of configurations read from files, each item wrapped in
 * DeserializedObjectFromFile<T>. The simple form only lists configurations and returns the default
 * one. The full form also saves, deletes and renames items, creates a new named configuration from
 * an existing item, changes the default and reloads.
 */
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.ConfigurationFiles
{
        public interface IConfigurationFilesRepositorySimple<T>
        {
            IEnumerable<DeserializedObjectFromFile<T>> Configurations { get; }
            DeserializedObjectFromFile<T> GetDefaultConfig();
        }
        
        public interface IConfigurationFilesRepository<T>
        {
            IEnumerable<DeserializedObjectFromFile<T>> Configurations { get; }
            void Save(DeserializedObjectFromFile<T> item);
            void Delete(DeserializedObjectFromFile<T> item);
            void Rename(DeserializedObjectFromFile<T> item, string newName);
            DeserializedObjectFromFile<T> New(DeserializedObjectFromFile<T> itemFrom, string configurationName);
            DeserializedObjectFromFile<T> GetDefaultConfig();
            void SetDefaultConfig(DeserializedObjectFromFile<T> item);
            void ReLoad();
        }
    
}
