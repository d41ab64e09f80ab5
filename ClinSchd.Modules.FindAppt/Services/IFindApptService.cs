/*
 * Declares a service that displays the find-appointment dialog and the cancel confirmation dialog.
 */
namespace ClinSchd.Modules.FindAppt.Services
{
    using CancelMRTC;
    using FindAppt;
    using Microsoft.Practices.Composite.Events;
    using System;

    public interface IFindApptService
    {
        /// <summary>
        /// Takes an event aggregator, a view model and a callback to run when the dialog closes.
        /// </summary>
        void ShowDialog<FindApptPresentationModel>(IFindApptView view, IEventAggregator eventAggregator,
        FindApptPresentationModel viewModel, Action onDialogClose);

        bool ShowMRTCCancelDialog(IConfirmCloseMRTCRequestPresentationModel model);
    }
}
