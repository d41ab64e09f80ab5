using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace ClinSchd.Infrastructure.TraceLogLibrary.ViewModels
{
	/// <summary>
	/// Base for the trace log view models: property change notification and one cached command
	/// per key. ClinSchd.Infrastructure.Models.BaseViewModel derives from it.
	/// </summary>
	public class BaseViewModel : INotifyPropertyChanged
	{
		private readonly Dictionary<string, ICommand> _commands = new Dictionary<string, ICommand>();

		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Returns the command stored under key, creating it on the first call. Later calls with
		/// the same key get the first command, whatever delegates they pass.
		/// </summary>
		protected ICommand GetCommand(string key, Action<object> execute, Func<object, bool> canExecute = null)
		{
			ICommand command;
			if (!_commands.TryGetValue(key, out command))
			{
				command = new DelegateCommand(execute, canExecute);
				_commands.Add(key, command);
			}
			return command;
		}

		private sealed class DelegateCommand : ICommand
		{
			private readonly Action<object> _execute;
			private readonly Func<object, bool> _canExecute;

			public DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
			{
				_execute = execute;
				_canExecute = canExecute;
			}

			public event EventHandler CanExecuteChanged
			{
				add { CommandManager.RequerySuggested += value; }
				remove { CommandManager.RequerySuggested -= value; }
			}

			public bool CanExecute(object parameter)
			{
				return _canExecute == null || _canExecute(parameter);
			}

			public void Execute(object parameter)
			{
				_execute(parameter);
			}
		}
	}
}
