/*
 * Run must be called first: it resolves the button and subscribes the handlers that open every
 * window. The only state shared between handlers is _isLoggedIn, which the sign-on dialog sets and
 * the list dialog checks, so a failed sign-on leaves it false and the next list request asks
 * again. The windows chain through events: list, details, then process, and each one is shown
 * through _varService.ShowDialog.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Modules.VAR.Events;
using ClinSchd.Modules.VAR.Models;
using ClinSchd.Modules.VAR.ProcessRequest;
using ClinSchd.Modules.VAR.Services;
using ClinSchd.Modules.VAR.VAR;
using ClinSchd.Modules.VAR.VARButton;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

namespace ClinSchd.Modules.VAR.Controllers
{
    /// <summary>
    /// Makes the ribbon's Veteran Requests button (ButtonView, handed to the ribbon by the start)
    /// and opens the request windows on the module's events: the button opens the list (after the
    /// sign-on to the request service), a chosen request its details, and the details the process
    /// dialog.
    /// </summary>
    public class VARController : IVARController
    {
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly IVARService _varService;
        private readonly IVARWebServiceAPIService _webServiceAPI;
        private readonly IDataAccessService _dataAccessService;
        private bool _isLoggedIn;

        public VARController(IUnityContainer container, IEventAggregator eventAggregator, IVARService varService,
            IVARWebServiceAPIService webServiceAPI, IDataAccessService dataAccessService)
        {
            _container = container;
            _eventAggregator = eventAggregator;
            _varService = varService;
            _webServiceAPI = webServiceAPI;
            _dataAccessService = dataAccessService;
        }

        /// <summary>The button for IScheduleView.InjectVARButton.</summary>
        public VARButtonView ButtonView { get; private set; }

        public void Run()
        {
            // ButtonView stays null until Run; the cast throws if the presentation model's View is
            // another type.
            ButtonView = (VARButtonView)_container.Resolve<IVARButtonPresentationModel>().View;

            // The third argument keeps strong references, so the aggregator holds these handlers,
            // the lambda included, alive; every handler runs on the UI thread.
            _eventAggregator.GetEvent<VAR_LaunchVaosLoginDialog>().Subscribe(LaunchVaosLoginDialog, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<VAR_LaunchRequestDialog>().Subscribe(LaunchRequestDialog, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<VAR_LaunchRequestDetailsDialog>().Subscribe(LaunchRequestDetailsDialog, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<VAR_LaunchProcessDialog>().Subscribe(LaunchProcessDialog, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<VAR_CloseRequestDetailsDialog>().Subscribe(sender => _varService.VARDetailViewClose(), ThreadOption.UIThread, true);
        }

        private void LaunchVaosLoginDialog(string sender)
        {
            var model = _container.Resolve<IVaosLoginPresentationModel>();
            _varService.ShowDialog(model.View, model, null);
            // Overwritten on every sign-on attempt, so a failed later attempt clears an earlier
            // success; the heartbeat starts only on success.
            _isLoggedIn = model.IsLoggedIn;
            if (_isLoggedIn)
                _webServiceAPI.HeartBeat_Initialize();
        }

        private void LaunchRequestDialog(string sender)
        {
            if (!_isLoggedIn)
                LaunchVaosLoginDialog(sender);
            // Returns when sign-on failed or the list is already visible, so a second request
            // while the list is shown opens nothing.
            if (!_isLoggedIn || _varService.IsMobileRequestListVisible) return;

            var model = _container.Resolve<VARPresentationModel>();
            // Each item from the web service is wrapped in a newly resolved item model whose
            // Parent is the list model; LaunchRequestDetailsDialog later copies that Parent to the
            // details model.
            model.MobileRequestList = new ObservableCollection<AppointmentRequestItemPresentationModel>(
                _webServiceAPI.GetAppointmentRequestList().Select(item =>
                {
                    var itemModel = _container.Resolve<AppointmentRequestItemPresentationModel>();
                    itemModel.Model = item;
                    itemModel.Parent = model;
                    return itemModel;
                }));
            _varService.ShowDialog(model.View, model, null);
        }

        /// <summary>
        /// The request is read (and locked) anew; the ribbon then selects its patient and request
        /// when the server holds a veteran request with its id.
        /// </summary>
        private async void LaunchRequestDetailsDialog(IAppointmentRequestItemPresentationModel listItem)
        {
            if (listItem == null) return;
            // Any open details window is closed before the new request loads.
            _varService.VARDetailViewClose();
            var model = await _webServiceAPI.GetAppointmentRequestItemPresentationModel("RequestDetails", listItem.APPOINTMENT_REQUEST_ID, _container);
            if (model == null)
            {
                // Messages queued under the "RequestDetails" key are taken off the queue and shown
                // joined by newlines.
                Keys.AlertUser(Keys.MainWindow, string.Join("\n", _webServiceAPI.MessagesPop("RequestDetails")), "Veteran Request");
                return;
            }
            model.Parent = listItem.Parent;
            // Every local veteran request is loaded to find the one whose VAOSRequestID matches;
            // if none matches, Veteran_Request is null, and that null is still passed to the
            // service.
            model.Veteran_Request = _dataAccessService.LoadAllVeteranAppointmentRequests()
                .FirstOrDefault(request => request.VAOSRequestID == model.APPOINTMENT_REQUEST_ID);
            _varService.NewVeteranRequestSelected(model.Veteran_Request);

            var view = _container.Resolve<IVARDetailView>();
            model.View = view;
            view.Model = model;
            // Event handlers and the heartbeat start only after the view and model are linked;
            // model.OnClose is handed to ShowDialog as the close callback.
            model.EnableEventHandlers(true);
            model.HeartBeat_Initialize();
            _varService.ShowDialog(view, model, model.OnClose);
        }

        private void LaunchProcessDialog(IProcessRequestModel processRequestModel)
        {
            var model = _container.Resolve<IProcessRequestPresentationModel>();
            model.ProcessRequestModel = processRequestModel;
            // The process window is owned by the caller's Owner when both are windows; otherwise
            // its owner is left unset or set to null.
            if (model.View is Window view)
                view.Owner = processRequestModel.Owner as Window;
            _varService.ShowDialog(model.View, model, null);
        }
    }
}
