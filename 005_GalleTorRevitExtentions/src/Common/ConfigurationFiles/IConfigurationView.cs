/*
 * View contract for configurations of type T: the view raises events for selection changes and for
 * new, save, delete, rename and set-default requests, and exposes the selected item and methods to
 * load configurations.
 */
using System;
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.ConfigurationFiles
{

    public interface IConfigurationView<T>
    {
        event EventHandler ConfigurationChanged;
        event EventHandler NewConfiguration;
        event EventHandler SaveConfiguration;
        event EventHandler DeleteConfiguration;
        event EventHandler RenameConfiguration;
        event EventHandler SetDefaultConfiguration;

        T SelectedConfiguration { get; set; }
        void LoadConfigurations(IEnumerable<T> configurations);
        void LoadConfiguration(T configuration);

        void SetConfiguration(T item);
    }
}
