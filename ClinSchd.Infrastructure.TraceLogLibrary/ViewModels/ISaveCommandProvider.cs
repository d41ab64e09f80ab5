/*
 * Requires one read-only ICommand property, SaveCommand, from implementing types.
 */
using System.Windows.Input;

namespace ClinSchd.Infrastructure.TraceLogLibrary.ViewModels
{
    interface ISaveCommandProvider
    {
        ICommand SaveCommand { get; }
    }
}
