/*
 * Adapts a pair of delegates to WPF's ICommand, running the action on Execute and the predicate on
 * CanExecute.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace ClinSchd.Infrastructure.Models
{
    public class CommandRelay : ICommand
    {
        private readonly Action<object> _executeMethod;
        private readonly Predicate<object> _canExecuteMethod;
        
        public CommandRelay(Action<object> executeMethod, Predicate<object> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter) //executed first and determines whether if "Execute" is called
        {
            // A null predicate leaves the command always enabled.
            if (_canExecuteMethod != null)
                return _canExecuteMethod(parameter);
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers attach to CommandManager.RequerySuggested, so WPF raises the re-check on
            // its own triggers and this class never raises the event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

		public void Execute(object parameter)
        {
            _executeMethod(parameter);
        }
    }
}
