// Stand-in for the delegate commands of Prism: Prism.Commands.DelegateCommand,
// Prism.Commands.DelegateCommand<T> (used by the video-visit part) and the Prism v2
// Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<T> (used by the modules).
// The project's own code, written from the callers: a command runs the given action, asks the
// given predicate whether it can run (always yes without one), and tells bound controls to ask
// again when RaiseCanExecuteChanged is called.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>Common part of the delegate commands: ICommand plumbing and CanExecuteChanged.</summary>
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>Raises CanExecuteChanged so that bound controls query CanExecute again.</summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter) => CanExecuteCore(parameter);

        void ICommand.Execute(object parameter) => ExecuteCore(parameter);

        protected abstract bool CanExecuteCore(object parameter);

        protected abstract void ExecuteCore(object parameter);

        /// <summary>A command parameter as T: null (or a mismatched value) becomes default(T) for value types.</summary>
        protected static T ConvertParameter<T>(object parameter)
        {
            if (parameter is T typed)
                return typed;
            if (parameter == null)
                return default;
            return (T)Convert.ChangeType(parameter, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A command without a parameter.</summary>
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecute = canExecuteMethod;
        }

        public bool CanExecute() => _canExecute == null || _canExecute();

        public void Execute() => _execute();

        protected override bool CanExecuteCore(object parameter) => CanExecute();

        protected override void ExecuteCore(object parameter) => Execute();
    }

    /// <summary>A command whose parameter is a T.</summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecute = canExecuteMethod;
        }

        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(T parameter) => _execute(parameter);

        protected override bool CanExecuteCore(object parameter) => CanExecute(ConvertParameter<T>(parameter));

        protected override void ExecuteCore(object parameter) => Execute(ConvertParameter<T>(parameter));
    }
}

namespace Microsoft.Practices.Composite.Presentation.Commands
{
    /// <summary>The Prism v2 delegate command with a parameter of type T.</summary>
    public class DelegateCommand<T> : Prism.Commands.DelegateCommand<T>
    {
        public DelegateCommand(Action<T> executeMethod)
            : base(executeMethod)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(executeMethod, canExecuteMethod)
        {
        }
    }
}
