/*
 * Drives one request's details window over the item presentation model it binds to. Sending posts
 * the typed message, clears the box and publishes VAR_Refresh so the item reads its messages
 * again. The Booked and Not Booked buttons publish VAR_LaunchProcessDialog for another handler to
 * open the process dialog. The disposition button shows the disposition dialog modally, maps its
 * choice to a detail code and asks IVARService to record it, closing on success.
 */
using System.Windows;
using ClinSchd.Infrastructure;
using ClinSchd.Modules.VAR.Events;
using ClinSchd.Modules.VAR.Models;
using ClinSchd.Modules.VAR.ProcessRequest;
using ClinSchd.Modules.VAR.Services;
using Microsoft.Practices.Composite.Events;
using TELDANO_VAR_Service;
using Unity;

namespace ClinSchd.Modules.VAR.VAR
{
    /// <summary>
    /// One request's details: send a message to the veteran, record it booked or not booked (the
    /// process dialog), or give it a disposition (the disposition dialog).
    /// </summary>
    public partial class VARDetailView : Window, IVARDetailView
    {
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly IVARWebServiceAPIService _webServiceAPI;
        private readonly IVARService _varService;

        public VARDetailView(IUnityContainer container, IEventAggregator eventAggregator, IVARWebServiceAPIService webServiceAPI, IVARService varService)
        {
            _container = container;
            _eventAggregator = eventAggregator;
            _webServiceAPI = webServiceAPI;
            _varService = varService;
            InitializeComponent();
            Loaded += (sender, e) => Keys.SetRenderingMode(this);
        }

        public IAppointmentRequestItemPresentationModel Model
        {
            get => DataContext as IAppointmentRequestItemPresentationModel;
            set => DataContext = value;
        }

        public string AppointmentRequestID => Model?.APPOINTMENT_REQUEST_ID;

        public void SetFocus()
        {
            CloseButton.Focus();
        }

        public void AlertUser(string message, string caption)
        {
            Keys.AlertUser(this, message, caption, MessageBoxImage.Asterisk);
        }

        public bool ConfirmUser(string message, string caption)
        {
            return Keys.ConfirmUser(this, message, caption, false, MessageBoxImage.Question);
        }

        private async void SendButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty or null message is not sent.
            if (string.IsNullOrEmpty(Model.MessageToVeteran)) return;
            // The message carries only its text; the request it belongs to goes as the first
            // argument.
            await _webServiceAPI.SendAppointmentRequestMessage(Model.Model, new APPOINTMENT_REQUEST_MESSAGE { MESSAGE_TEXT = Model.MessageToVeteran });
            Model.MessageToVeteran = string.Empty;
            // Publishing this request's id makes the subscribed item model read its messages now
            // instead of at the next tick.
            _eventAggregator.GetEvent<VAR_Refresh>().Publish(Model.APPOINTMENT_REQUEST_ID);
        }

        private void LaunchProcessDialog(ProcessTypes processType, string title)
        {
            // Model.Request must be set, since the provider name is read from it; this window is
            // passed as Owner.
            _eventAggregator.GetEvent<VAR_LaunchProcessDialog>().Publish(new ProcessRequestModel
            {
                ProcessType = processType,
                Request = Model.Request,
                ProcessTitle = title + ": " + Model.PatientName,
                Owner = this,
                ResourceName = Model.Request.PROVIDER_NAME
            });
        }

        private void BookedButton_Click(object sender, RoutedEventArgs e)
        {
            LaunchProcessDialog(ProcessTypes.Booked, "Booked");
        }

        private void NotBookedButton_Click(object sender, RoutedEventArgs e)
        {
            LaunchProcessDialog(ProcessTypes.NotBooked, "Not Booked");
        }

        private async void DispositionButton_Click(object sender, RoutedEventArgs e)
        {
            // The resolved model's constructor has already bound its view, so View is ready to own
            // and show.
            var disposition = _container.Resolve<IDispositionModel>();
            disposition.Parent = Model;
            disposition.View.Owner = this;
            // Cancelling or closing the dialog returns without contacting the service.
            if (disposition.View.ShowDialog() != true) return;

            string detCode = null;
            switch (disposition.Result)
            {
                case DispositionResult.ScheduleAssigned: detCode = Keys.VaosDetCode.ScheduledAssigned; break;
                case DispositionResult.SpecialityNotAvailable: detCode = Keys.VaosDetCode.SpecialityNotAvailable; break;
                case DispositionResult.CancelledAtVeteranRequest: detCode = Keys.VaosDetCode.CancelledAtVeteranRequest; break;
                case DispositionResult.UnableToReachVeteran: detCode = Keys.VaosDetCode.UnableToReachVeteran; break;
                case DispositionResult.Other: detCode = Keys.VaosDetCode.Other; break;
            }
            // Undefined, or any result with no case above, leaves no code and ends here.
            if (detCode == null) return;
            // On success the window closes; otherwise the messages the service API returns under
            // "DispositionRequest" are shown one per line.
            if (await _varService.DispositionRequest(Model.APPOINTMENT_REQUEST_ID, detCode))
                Close();
            else
                AlertUser(string.Join("\n", _webServiceAPI.MessagesPop("DispositionRequest")), "Disposition Request");
        }
    }
}
