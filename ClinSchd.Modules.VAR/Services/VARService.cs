using System;
using System.Threading.Tasks;
using System.Windows;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.ProcessRequest;
using ClinSchd.Modules.VAR.VAR;
using Microsoft.Practices.Composite.Events;

namespace ClinSchd.Modules.VAR.Services
{
    /// <summary>
    /// Shows the request windows over the main window (the list and the details without blocking
    /// it, the sign-on and process dialogs modal), keeps track of which are open, and passes the
    /// lookups of a veteran request back to the ribbon.
    /// </summary>
    public class VARService : IVARService
    {
        /// <summary>The Sender of the lookups this service publishes.</summary>
        public const string RequestReturnSender = "VAOS_REQUEST_RETURN";

        private readonly IEventAggregator _eventAggregator;
        private readonly IVARWebServiceAPIService _webServiceAPI;
        private IVARView _listView;
        private IVARDetailView _detailView;

        public VARService(IEventAggregator eventAggregator, IVARWebServiceAPIService webServiceAPI)
        {
            _eventAggregator = eventAggregator;
            _webServiceAPI = webServiceAPI;
        }

        public bool IsMobileRequestDetailsVisible => _detailView != null;

        public bool IsMobileRequestListVisible => _listView != null;

        public void ShowDialog<VARPresentationModel>(IVARView view, VARPresentationModel viewModel, Action onDialogClose)
        {
            _listView = view;
            view.DataContext = viewModel;
            view.Owner = Keys.MainWindow;
            view.Closed += (sender, e) =>
            {
                _listView = null;
                onDialogClose?.Invoke();
            };
            view.Show();
        }

        public void ShowDialog<ProcessRequestPresentationModel>(IProcessRequestView view, ProcessRequestPresentationModel viewModel, Action onDialogClose)
        {
            view.DataContext = viewModel;
            if (view is Window window && window.Owner == null)
                window.Owner = Keys.MainWindow;
            view.ShowDialog();
            onDialogClose?.Invoke();
        }

        public void ShowDialog<AppointmentRequestItemPresentationModel>(IVARDetailView view, AppointmentRequestItemPresentationModel viewModel, Action onDialogClose)
        {
            _detailView = view;
            view.DataContext = viewModel;
            view.Owner = Keys.MainWindow;
            view.Closed += (sender, e) =>
            {
                if (_detailView == view) _detailView = null;
                onDialogClose?.Invoke();
            };
            view.Show();
        }

        public void VARDetailViewClose()
        {
            _detailView?.Close();
        }

        public void ShowDialog<VaosLoginPresentationModel>(IVaosLoginView view, VaosLoginPresentationModel viewModel, Action onDialogClose)
        {
            view.DataContext = viewModel;
            view.Owner = Keys.MainWindow;
            view.ShowDialog();
            onDialogClose?.Invoke();
        }

        /// <summary>
        /// Reads the request's veteran request anew from the request service; the ribbon gets the
        /// request back when the service still has it, or null (which releases the request's lock
        /// there) when it does not.
        /// </summary>
        public void RequestLookup(AppointmentRequest appointmentRequest)
        {
            var vaosRequest = string.IsNullOrEmpty(appointmentRequest?.VAOSRequestID)
                ? null
                : Task.Run(() => _webServiceAPI.GetNonMappedAppointmentRequestAsync(nameof(RequestLookup), appointmentRequest.VAOSRequestID)).GetAwaiter().GetResult();
            _eventAggregator.GetEvent<VAR_RequestLookupEvent>().Publish(new VAR_RequestLookupEventPayload
            {
                Sender = RequestReturnSender,
                AppointmentRequest = vaosRequest == null ? null : appointmentRequest
            });
        }

        /// <summary>
        /// The ribbon selects the request's patient, then gets the request itself through
        /// RequestLookup.
        /// </summary>
        public void NewVeteranRequestSelected(AppointmentRequest veteranRequest)
        {
            if (veteranRequest == null) return;
            _eventAggregator.GetEvent<VAR_PatientLookupEvent>().Publish(new VAR_PatientLookupEventPayload
            {
                Sender = RequestReturnSender,
                Patient = veteranRequest.Patient,
                AppointmentRequest = veteranRequest
            });
            RequestLookup(veteranRequest);
        }

        /// <summary>The payload is the veteran request's id.</summary>
        public void UnlockVAOSRequest(string payload)
        {
            if (string.IsNullOrEmpty(payload)) return;
            Task.Run(() => _webServiceAPI.UnlockAppointmentRequest(nameof(UnlockVAOSRequest), payload)).GetAwaiter().GetResult();
        }

        public Task<bool> DispositionRequest(string vaosRequestId, string detCode)
        {
            return _webServiceAPI.DispositionRequest(nameof(DispositionRequest), vaosRequestId, detCode);
        }
    }
}
