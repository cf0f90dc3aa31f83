/*
 * Base pieces for view models. ObservableObject raises PropertyChanged for a named property, and
 * RelayCommand wraps an execute delegate and an optional canExecute delegate as an ICommand.
 * IClosableViewModel lets a view model ask its view to close through CloseRequest.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace GalleTor.VentmasterImporter.UI.Base
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising when nothing is subscribed, and the name must match the
            // property exactly for bindings to refresh.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            // A null canExecute leaves the command always enabled; see CanExecute.
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// CanExecuteChanged is raised only here, so call this whenever state read by canExecute
        /// changes, or bound controls keep their old enabled state.
        /// </summary>
        public void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public interface IClosableViewModel
    {
        event Action CloseRequest;
    }
}
