/*
 * View model for the new-project dialog. It lists every rvAhuType value and holds the user name,
 * project name and chosen type for binding. It also exposes an Open command that is enabled only
 * with a non-blank project name and a chosen type. Any property change re-queries that rule.
 * Running the command first asks the view to close, then starts the external application in
 * new-project mode with the entered values.
 */
using Ac.Mui;
using GalleTor.VentmasterImporter.Service.ApplicationService;
using GalleTor.VentmasterImporter.Service.ApplicationService.Ventmaster;
using GalleTor.VentmasterImporter.UI.Base;
using System;
using System.Collections.Generic;

namespace GalleTor.VentmasterImporter.UI.ViewModel
{
    public class InsertAhuViewModel : ObservableObject, IClosableViewModel
    {
        private string _userName;
        private string _projectName;
        private string _exportPath;
        private List<rvAhuType> _ahuTypes;
        /// <summary>
        /// Null until a type is chosen, which keeps Open disabled.
        /// </summary>
        private rvAhuType? _selectedAhuType;
        private IApplicationService _appService;

        /// <summary>
        /// Label texts are looked up once when the view model is built; each call also passes an
        /// English text.
        /// </summary>
        private string _labelUser = Localization.GetString("labelUser", "User:");
        private string _labelProjectName = Localization.GetString("labelProjectName", "Project Name:");
        private string _labelWindowTitle = Localization.GetString("labelWindowTitle", "New Project");
        private string _labelOpen = Localization.GetString("labelOpen", "Open");

        public InsertAhuViewModel(IApplicationService appService)
        {
            _appService = appService;

            _userName = System.Environment.UserName;
            _ahuTypes = new List<rvAhuType>();
            // Enum.GetValues returns values sorted by their underlying numbers, so the list
            // follows that order.
            foreach (rvAhuType type in Enum.GetValues(typeof(rvAhuType)))
            {
                _ahuTypes.Add(type);
            }

            // Every property change, even ExportPath, makes the command re-evaluate
            // CanExecuteOpenCommand; the constructor sets fields directly, so nothing is raised
            // before OpenCommand is assigned.
            PropertyChanged += (s, e) => { OpenCommand.OnCanExecuteChanged(); };
            OpenCommand = new RelayCommand(ExecuteOpenCommand, CanExecuteOpenCommand);
        }

        public RelayCommand OpenCommand { get; private set; }
        private bool CanExecuteOpenCommand(object obj)
        {
            // Whitespace counts as blank, so a project name of "  " keeps Open disabled.
            return !string.IsNullOrWhiteSpace(ProjectName) && _selectedAhuType.HasValue;
        }

        private void ExecuteOpenCommand(object obj)
        {
            // The close request is raised before the start call; with no subscriber the start
            // still happens.
            if (CloseRequest != null)
                CloseRequest();

            // Quotes are removed from both names before wrapping them in quotes, a null name
            // becomes empty, and the type is written by its enum name.
            _appService.Start(false,
                "-rvcmd=\"new\"",
                "-rvvmclientname=\"" + (UserName ?? string.Empty).Replace("\"", string.Empty) + "\"",
                "-rvvmfilename=\"" + (ProjectName ?? string.Empty).Replace("\"", string.Empty) + "\"",
                "-rvahutype=\"" + SelectedAhuType + "\""
                );
        }

        public string UserName { get { return this._userName; } set { this._userName = value; OnPropertyChanged("UserName"); } }
        public string ProjectName { get { return this._projectName; } set { this._projectName = value; OnPropertyChanged("ProjectName"); } }
        public string ExportPath { get { return this._exportPath; } set { this._exportPath = value; OnPropertyChanged("ExportPath"); } }
        public List<rvAhuType> AhuTypes { get { return this._ahuTypes; } set { this._ahuTypes = value; OnPropertyChanged("AhuTypes"); } }
        public rvAhuType? SelectedAhuType { get { return this._selectedAhuType; } set { this._selectedAhuType = value; OnPropertyChanged("SelectedAhuType"); } }

        public string labelUser { get { return _labelUser; } }
        public string labelProjectName { get { return _labelProjectName; } }
        public string labelWindowTitle { get { return _labelWindowTitle; } }
        public string labelOpen { get { return _labelOpen; } }
        
        /// <summary>
        /// Raised by the Open command; the view subscribes to close itself.
        /// </summary>
        public event Action CloseRequest;
    }
}
