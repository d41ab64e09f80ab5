/*
 * Declares the disposition dialog's view model: close and save commands, each paired with
 * CanExecute and Execute methods taking the command string, a read-only DispositionResult, and
 * EnableEventHandlers to toggle its handlers.
 */
using Microsoft.Practices.Composite.Presentation.Commands;

namespace ClinSchd.Modules.VAR.VAR
{
    public interface IDispositionModel
    {
        DelegateCommand<string> CloseCommand { get; }
        object Parent { get; set; }
        DispositionResult Result { get; }
        DelegateCommand<string> SaveCommand { get; }
        IDispositionDialogView View { get; set; }

        void OnClose();
        bool CanExecuteCloseCommand(string command);
        bool CanExecuteSaveCommand(string command);
        void EnableEventHandlers(bool enable);
        void ExecuteCloseCommand(string command);
        void ExecuteSaveCommand(string command);
    }
}
