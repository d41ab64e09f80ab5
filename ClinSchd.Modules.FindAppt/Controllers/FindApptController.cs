/*
 * Subscribes three dialogs to their launch events in Run and opens each dialog when its event
 * arrives. The MRTC close confirmation may publish LaunchCancelApptDialogEvent, and the cancel
 * dialog then opens during that publish. The cancel dialog's AppointmentCancelledEvent publish
 * gives the outcome back to the confirmation. The find dialog gets a fresh model resolved from the
 * container each time, and the MRTC model is kept in a field.
 */
using System.Collections.Generic;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.FindAppt.CancelAppt;
using ClinSchd.Modules.FindAppt.CancelMRTC;
using ClinSchd.Modules.FindAppt.FindAppt;
using ClinSchd.Modules.FindAppt.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

namespace ClinSchd.Modules.FindAppt.Controllers
{
    /// <summary>
    /// Opens the find-appointment dialog, the MRTC close confirmation that the request queue asks
    /// for, and the cancel-appointment dialog that the confirmation asks for.
    /// </summary>
    public class FindApptController : IFindApptController
    {
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFindApptService _findApptService;
        private readonly IDataAccessService _dataAccessService;
        // The confirmation subscribes weakly to AppointmentCancelledEvent; it is kept here
        // until the next one.
        private IConfirmCloseMRTCRequestPresentationModel _mrtcCancelModel;

        public FindApptController(IUnityContainer container, IEventAggregator eventAggregator, IFindApptService findApptService, IDataAccessService dataAccessService)
        {
            _container = container;
            _eventAggregator = eventAggregator;
            _findApptService = findApptService;
            _dataAccessService = dataAccessService;
        }

        public IFindApptPresentationModel Model { get; set; }

        public void Run()
        {
            // The last argument true keeps strong references to the handlers, so the subscriptions
            // last even when nothing else holds this controller.
            _eventAggregator.GetEvent<LaunchFindApptDialogEvent>().Subscribe(LaunchFindApptDialog, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<LaunchMRTCCancelDialog>().Subscribe(LaunchMRTCCancelDialog, ThreadOption.UIThread, true);
            // The cancel dialog runs inside the MRTC close that publishes it.
            _eventAggregator.GetEvent<LaunchCancelApptDialogEvent>().Subscribe(LaunchCancelApptDialog, ThreadOption.PublisherThread, true);
        }

        /// <summary>The dialog works on Keys.SelectedAppointmentRequest; the resources are its first clinics.</summary>
        public void LaunchFindApptDialog(IList<SchdResource> resources)
        {
            // Each launch replaces Model, so Model always refers to the latest find dialog.
            Model = _container.Resolve<IFindApptPresentationModel>();
            // A null list leaves the new model's own empty list in place.
            if (resources != null)
                Model.SelectedResourceList = new List<SchdResource>(resources);
            var view = new FindApptView(Model);
            // Model.OnClose, which closes any booking status window, is handed to the service
            // together with the dialog.
            _findApptService.ShowDialog(view, _eventAggregator, view.Model, Model.OnClose);
        }

        public void LaunchMRTCCancelDialog(LaunchMRTCCancelDialogArgs args)
        {
            var model = _container.Resolve<IConfirmCloseMRTCRequestPresentationModel>();
            // When Initialize refuses the arguments, no dialog opens and the previously kept model
            // stays in the field.
            if (!model.Initialize(args))
                return;

            // The model is stored before it is shown, so a strong reference exists while its weak
            // subscription waits for the cancel outcome.
            _mrtcCancelModel = model;
            // With no owner given, the main window owns the dialog.
            model.View.Owner = args.Owner ?? Keys.MainWindow;
            RunMRTCCancel(model);
        }

        public bool RunMRTCCancel(IConfirmCloseMRTCRequestPresentationModel model)
        {
            // LaunchMRTCCancelDialog ignores this result; other callers can read it.
            return _findApptService.ShowMRTCCancelDialog(model);
        }

        public void LaunchCancelApptDialog(CancelApptDialogEventPayload payload)
        {
            // The model is built directly here rather than resolved from the container, and it
            // takes the appointment carried by the payload.
            var model = new CancelApptPresentationModel(_eventAggregator, _dataAccessService, payload);
            var view = new CancelApptView { DataContext = model, Owner = Keys.MainWindow };
            // Only OK sets DialogResult to true. Closing the window in any other way returns false
            // or null, so the dialog counts as dismissed.
            if (view.ShowDialog() != true)
            {
                // Dismiss publishes null, so the confirmation waiting on AppointmentCancelledEvent
                // still gets an answer.
                model.Dismiss();
                return;
            }

            // Cancel has already published its outcome. A non-empty result is the server's
            // refusal, which is shown here.
            var result = model.Cancel();
            if (!string.IsNullOrEmpty(result))
                Keys.AlertUser(null, result, "Cancel Appointment");
        }
    }
}
