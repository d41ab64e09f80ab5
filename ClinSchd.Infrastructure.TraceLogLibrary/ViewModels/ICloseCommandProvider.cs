/*
 * Requires one read-only ICommand property, CloseCommand, from implementing types.
 */
using System.Windows.Input;

namespace ClinSchd.Infrastructure.TraceLogLibrary.ViewModels
{
    interface ICloseCommandProvider
    {
        ICommand CloseCommand { get; }
    }
}
