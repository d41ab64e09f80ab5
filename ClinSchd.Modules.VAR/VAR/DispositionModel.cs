/*
 * Wires itself into the dialog view in the constructor, so a resolved model is ready to show; the
 * caller runs View.ShowDialog and reads Result after it returns true.
 */
using System;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace ClinSchd.Modules.VAR.VAR
{
    /// <summary>
    /// The disposition dialog: Save takes the chosen DispositionResult's name as its parameter and
    /// closes the dialog with it; Close leaves the result Undefined.
    /// </summary>
    public class DispositionModel : IDispositionModel
    {
        public DispositionModel(IDispositionDialogView view)
        {
            View = view;
            View.Model = this;
            CloseCommand = new DelegateCommand<string>(ExecuteCloseCommand, CanExecuteCloseCommand);
            SaveCommand = new DelegateCommand<string>(ExecuteSaveCommand, CanExecuteSaveCommand);
        }

        public DelegateCommand<string> CloseCommand { get; }

        public DelegateCommand<string> SaveCommand { get; }

        public object Parent { get; set; }

        public DispositionResult Result { get; private set; }

        public IDispositionDialogView View { get; set; }

        public bool CanExecuteCloseCommand(string command)
        {
            return true;
        }

        public void ExecuteCloseCommand(string command)
        {
            // Setting DialogResult on the modal window closes it and makes ShowDialog return
            // false; Result is not set.
            View.DialogResult = false;
        }

        public bool CanExecuteSaveCommand(string command)
        {
            DispositionResult result;
            // A null or unrecognised parameter fails TryParse, and Undefined is refused, so Save
            // stays disabled until a real outcome is named.
            return Enum.TryParse(command, out result) && result != DispositionResult.Undefined;
        }

        public void ExecuteSaveCommand(string command)
        {
            // The same text already passed TryParse in CanExecuteSaveCommand, so Parse succeeds
            // when the command runs through its guard.
            Result = (DispositionResult)Enum.Parse(typeof(DispositionResult), command);
            View.DialogResult = true;
        }

        public void EnableEventHandlers(bool enable)
        {
        }

        public void OnClose()
        {
            View.Close();
        }
    }
}
