/*
 * An ICommand that runs a given delegate, with an optional predicate deciding whether it can run.
 */
using System;
using System.Windows.Input;

namespace BELBERIA.Presentation.Infrastructure.MVVM
{
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        /// <summary>
        /// Without canExecute the command can always run.
        /// </summary>
        public DelegateCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Handlers go to WPF's CommandManager, so bound controls re-query CanExecute when WPF
        /// suggests it; the class has no method to raise this event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // A null predicate means true for any parameter.
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // Runs without checking CanExecute first; callers invoking it directly get no guard.
            _execute(parameter);
        }
    }
}
