/*
 * Connects a configuration view to a repository. The constructor subscribes to the view's six
 * events and loads the list, and each handler turns a user action into repository calls, usually
 * followed by a reload. A reload pushes the full list and then selects the repository's default,
 * so the stored default name decides what is selected after New, Rename and Delete. The
 * placeholder entry is recognised by its localized caption, which is why a new name equal to it is
 * refused.
 */
namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.MultiConfig
{
    using System;
    using System.Windows.Forms;
    using SelvaRa;
    using GalleTor.Revit.Extentions.Common.ConfigurationFiles;
    using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
    using GalleTor.Revit.Extentions.Utilities;
    using GalleTor.Utilities;

    public class SMMultiConfigPresenter
    {
        private readonly IConfigurationView<DeserializedObjectFromFile<SMConfig>> _view;
        private readonly IConfigurationFilesRepository<SMConfig> _repository;

        public SMMultiConfigPresenter(IConfigurationView<DeserializedObjectFromFile<SMConfig>> view,
            IConfigurationFilesRepository<SMConfig> repository)
        {
            _view = view;
            _repository = repository;

            view.ConfigurationChanged += ConfigurationChanged;
            view.NewConfiguration += NewConfiguration;
            view.SaveConfiguration += SaveConfiguration;
            view.DeleteConfiguration += DeleteConfiguration;
            view.RenameConfiguration += RenameConfiguration;
            view.SetDefaultConfiguration += SetDefaultConfiguration;

            LoadConfigurations();
        }

        /// <summary>
        /// Order matters here: the view gets the fresh list before an item from it is selected.
        /// </summary>
        public void LoadConfigurations()
        {
            _repository.ReLoad();
            _view.LoadConfigurations(_repository.Configurations);
            
            _view.SetConfiguration(_repository.GetDefaultConfig());
        }

        private void ConfigurationChanged(object sender, EventArgs e)
        {
            _view.LoadConfiguration(_view.SelectedConfiguration);
        }

        private void NewConfiguration(object sender, EventArgs e)
        {
            if (_view.SelectedConfiguration != null)
            {
                var name = _view.SelectedConfiguration.Item.ConfigurationName;
                // When the placeholder is selected, the dialog suggests the localized new-name
                // text rather than the prompt caption.
                if (name == Localization.GetString("globalCaptionPleaseSelectConfiguration"))
                {
                    name = Localization.GetString("globalCaptionNewName");
                }
                var configurationName = GetName(name, Localization.GetString("globalCaptionSaveConfiguration"));

                // An empty or whitespace result, including the empty string that GetName returns
                // on cancel, ends the action without a message.
                if (!string.IsNullOrWhiteSpace(configurationName))
                {
                    if (InputOutputUtilities.ValidateFileName(configurationName) &&
                        configurationName != Localization.GetString("globalCaptionPleaseSelectConfiguration"))
                    {
                        // The selected item is copied under the new name. If copying fails, New
                        // returns the source item, which then becomes the selection and the
                        // default.
                        var item = _repository.New(_view.SelectedConfiguration, configurationName);
                        // The reload runs before selection, so the list already contains the new
                        // file.
                        LoadConfigurations();
                        if (item != null)
                        {
                            _repository.SetDefaultConfig(item);
                            _view.SetConfiguration(item);
                            _repository.SetDefaultConfig(item);
                        }
                    }
                    else
                    {
                        MessageBoxUtilities.ShowMessage1(Localization.GetString("messageNameContainsInvalidCharacters"),
                            MessageBoxIcon.Warning, true, false);
                    }
                }
            }
        }

        private void SaveConfiguration(object sender, EventArgs e)
        {
            if (_view.SelectedConfiguration != null)
            {
                _repository.Save(_view.SelectedConfiguration);
            }
        }

        private void DeleteConfiguration(object sender, EventArgs e)
        {
            if (_view.SelectedConfiguration != null)
            {
                _repository.Delete(_view.SelectedConfiguration);
                // If the deleted item was the default, the reload finds no match and falls back to
                // the first remaining configuration.
                LoadConfigurations();
            }
        }

        /// <summary>
        /// Shows a modal input dialog prefilled with defaultName. It returns the entered text on OK
        /// and an empty string for any other dialog result.
        /// </summary>
        private string GetName(string defaultName, string formCaption)
        {
            var form = new FormGetValue(formCaption, typeof(string),
                Localization.GetString("messageEnterConfigurationName"));
            form.SetDefaultValueString(defaultName);
            if (form.ShowDialog() == DialogResult.OK)
            {
                return form.ReturnValue;
            }
            else
            {
                return "";
            }
        }

        private void RenameConfiguration(object sender, EventArgs e)
        {
            if (_view.SelectedConfiguration != null)
            {
                var name = _view.SelectedConfiguration.Item.ConfigurationName;
                if (name == Localization.GetString("globalCaptionPleaseSelectConfiguration"))
                {
                    name = Localization.GetString("globalCaptionNewName");
                }
                var configurationName = GetName(name, Localization.GetString("globalCaptionRename"));

                if (!string.IsNullOrWhiteSpace(configurationName))
                {
                    if (InputOutputUtilities.ValidateFileName(configurationName) &&
                        configurationName != Localization.GetString("globalCaptionPleaseSelectConfiguration"))
                    {
                        // Rename changes the selected item's name in memory before
                        // SetDefaultConfig runs. SetDefaultConfig therefore stores the new name,
                        // and the reload that follows finds and selects the renamed entry.
                        _repository.Rename(_view.SelectedConfiguration, configurationName);
                        _repository.SetDefaultConfig(_view.SelectedConfiguration);
                        LoadConfigurations();
                    }
                    else
                    {
                        MessageBoxUtilities.ShowMessage1(Localization.GetString("messageNameContainsInvalidCharacters"),
                            MessageBoxIcon.Warning, true, false);
                    }
                }
            }
        }

        private void SetDefaultConfiguration(object sender, EventArgs e)
        {
            try
            {
                _repository.SetDefaultConfig(_view.SelectedConfiguration);
            }
            catch
            {
            }
        }
    }
}
