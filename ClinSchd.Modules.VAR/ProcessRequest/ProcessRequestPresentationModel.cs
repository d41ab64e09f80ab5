/*
 * View model for a dialog that records how an appointment request was processed, either booked or
 * not booked. Assigning ProcessRequestModel drives the setup: it chooses which appointment panel
 * shows, sets the appointment bar from the process type, picks a detail code, and preselects a
 * resource from the VistA data service. The user then adjusts the date and time, searches and
 * pages through resources, and types an optional message. Save sends a booking or a disposition to
 * the web service API, followed by the message. Most properties read the assigned request, so
 * ProcessRequestModel must be set before they are used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.Models;
using ClinSchd.Modules.VAR.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using TELDANO_VAR_Service;

namespace ClinSchd.Modules.VAR.ProcessRequest
{
    // ProcessRequestPresentationModel - Confirm or enter a booked appointment to return to provider and submit a request not booked for provider contact
    public class ProcessRequestPresentationModel : IProcessRequestPresentationModel, INotifyPropertyChanged
    {
        #region Local members

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// VistA data source for single resource lookups and for paged resource searches.
        /// </summary>
        private readonly IDataAccessService _vistaDataAccessService;
        /// <summary>
        /// Request service that handles saving, sending messages, detail code lists and popping
        /// collected error messages.
        /// </summary>
        private readonly IVARWebServiceAPIService _webServiceAPI;

        private ValidationMessage _validationMessage;
        private IProcessRequestModel _processRequestModel;

        /// <summary>
        /// Detail codes are fetched lazily by DetailCodeList and fetched again while this is null
        /// or empty.
        /// </summary>
        private IList<DETAIL_CODE> _detailCodeList;

        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, until SetProcessType assigns it.
        /// </summary>
        private Visibility _appointmentBarVisibility;
        /// <summary>
        /// Starting state before a request is assigned: pick panel shown, booked panel hidden; the
        /// ProcessRequestModel setter recomputes both.
        /// </summary>
        private Visibility _bookedAppointmentVisibility = Visibility.Collapsed;
        private Visibility _pickAppointmentVisibility = Visibility.Visible;

        /// <summary>
        /// Starts as an empty list so the ProcessRequestModel setter and paging can add to it in
        /// place.
        /// </summary>
        private IList<SchdResource> _resourceList = new List<SchdResource>();
        private SchdResource _selectedResource;

        /// <summary>
        /// LastSub of the final resource seen on the previous paging run, used to avoid requesting
        /// the same page twice.
        /// </summary>
        private string _resourceVeryLastSub = string.Empty;
        /// <summary>
        /// Toggled by ResourceScrollChanged so only alternate calls do work; starting true lets the
        /// first call through.
        /// </summary>
        private bool _resourceScrollJustRan = true;
        /// <summary>
        /// Text of the last search that passed the filters, reused when fetching further pages.
        /// </summary>
        private string _lastSearchString = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Binds itself as the view's model, resets the validation message and creates the two
        /// commands.
        /// </summary>
        public ProcessRequestPresentationModel(IEventAggregator eventAggregator, IProcessRequestView view, IVARWebServiceAPIService webServiceAPI, IDataAccessService vistaDataAccessService)
        {
            _eventAggregator = eventAggregator;
            View = view;
            View.Model = this;
            _webServiceAPI = webServiceAPI;
            _vistaDataAccessService = vistaDataAccessService;

            // Setup
            ValidationMessage = new ValidationMessage();
            // Must follow the ValidationMessage assignment, since it writes into
            // _validationMessage.
            InitialErrorMessage();

            // Setup commands for buttons
            CloseCommand = new DelegateCommand<string>(ExecuteCloseCommand, CanExecuteCloseCommand);
            SaveCommand = new DelegateCommand<string>(ExecuteSaveCommand, CanExecuteSaveCommand);
        }
        #endregion

        #region ProcessRequestPresentationModel Interface

        #region Command methods

        #region Close

        /// <summary>
        /// Close is always enabled.
        /// </summary>
        public bool CanExecuteCloseCommand(string command)
        {
            return true;
        }

        public void ExecuteCloseCommand(string command)
        {
            View.Close();
        }

        #endregion

        #region Save

        /// <summary>
        /// Save is held back only when booking with the pick panel shown, until both a date and a
        /// resource exist; for NotBooked the bar is collapsed, so Save is enabled. Reading
        /// AppointmentDateTime here can itself fill the booked date from the first option; see its
        /// getter.
        /// </summary>
        public bool CanExecuteSaveCommand(string command)
        {
            var canSave = true;
            if (AppointmentBarVisibility == Visibility.Visible)
                if (PickAppointmentVisibility == Visibility.Visible)
                    canSave = AppointmentDateTime.HasValue && string.IsNullOrEmpty(ResourceName) == false;

            return canSave;
        }

        /// <summary>
        /// Records the request at the request service: booked with its appointment and detail
        /// code, or not booked with its detail code; then sends the message, if any, to the
        /// veteran. A failure keeps the dialog open with the service's messages.
        /// </summary>
        public async void ExecuteSaveCommand(string command)
        {
            var request = _processRequestModel.Request;
            // Key under which the service collects this operation's messages, read back below on
            // failure.
            const string messageKey = "ProcessRequest";
            bool saved;
            if (_processRequestModel.ProcessType == ProcessTypes.Booked)
            {
                // Booking needs the service's own copy of the request; if none comes back, saved
                // stays false and no booking is attempted.
                var vaosRequest = await _webServiceAPI.GetNonMappedAppointmentRequestAsync(messageKey, request.APPOINTMENT_REQUEST_ID);
                // The date goes out in invariant culture, with 24-hour time, so the text does not
                // depend on the user's locale; a null detail code sends a null ID.
                saved = vaosRequest != null && await _webServiceAPI.BookAppointmentAsync(vaosRequest,
                    request.BOOKED_APPT_DATETIME?.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                    new NameValue(request.PROVIDER_NAME, request.DetailCode?.DETAIL_CODE_ID));
            }
            else
                saved = await _webServiceAPI.DispositionRequest(messageKey, request.APPOINTMENT_REQUEST_ID, request.DetailCode?.DETAIL_CODE_ID);

            // The message goes out only after a successful save, and its result does not change
            // the outcome.
            if (saved && string.IsNullOrEmpty(request.NewMessage) == false)
                await _webServiceAPI.SendAppointmentRequestMessage(request, new APPOINTMENT_REQUEST_MESSAGE { MESSAGE_TEXT = request.NewMessage });

            if (saved)
            {
                View.DialogResult = true;
                return;
            }
            // Messages under this operation's key and the booking call's key are combined into one
            // alert.
            var messages = _webServiceAPI.MessagesPop(messageKey);
            messages.AddRange(_webServiceAPI.MessagesPop("BookAppointmentAsync"));
            View.AlertUser(string.Join("\n", messages), ProcessTitle);
        }

        #endregion

        #endregion

        #region Properties

        #region ProcessRequestPresentationModel members

        public IProcessRequestView View { get; }

        public ValidationMessage ValidationMessage
        {
            get => _validationMessage;
            set => _validationMessage = value;
        }
        #endregion

        #region ProcessRequestsPresentationModel members

        #region General members

        public DelegateCommand<string> CloseCommand { get; }

        public DelegateCommand<string> SaveCommand { get; }

        /// <summary>
        /// Assigning a request: a stored booked date shows the booked panel, otherwise the pick
        /// panel; then the bar and detail code are set and a resource is preselected. The value and
        /// its Request must be non-null.
        /// </summary>
        public IProcessRequestModel ProcessRequestModel
        {
            get => _processRequestModel;
            set
            {
                _processRequestModel = value;

                // Visibilities are set before SetDetailCode because the AppointmentDateTime getter
                // behaves differently when the pick panel is visible.
                PickAppointmentVisibility = _processRequestModel.Request.BOOKED_APPT_DATETIME.HasValue
                    ? Visibility.Collapsed
                    : Visibility.Visible;
                BookedAppointmentVisibility = _processRequestModel.Request.BOOKED_APPT_DATETIME.HasValue
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                // Sets AppointmentBarVisibility, which CanExecuteSaveCommand checks.
                SetProcessType();
                SetDetailCode();

                SchdResource sdecResource = null;
                // ResourceID takes precedence; the name is used only when no ID is given.
                if (string.IsNullOrEmpty(_processRequestModel.ResourceID) == false)
                    sdecResource = _vistaDataAccessService.GetSdecResource(_processRequestModel.ResourceID);
                else if (string.IsNullOrEmpty(_processRequestModel.ResourceName) == false)
                    sdecResource = _vistaDataAccessService.GetSdecResourceByName(_processRequestModel.ResourceName);

                // A found resource is added to the list in place and selected, which copies its ID
                // and name into the request's provider fields; if none is found, the list and
                // selection stay unchanged.
                if (sdecResource != null)
                {
                    ResourceList.Add(sdecResource);
                    SelectedResource = sdecResource;
                }
                SaveCommand?.RaiseCanExecuteChanged();
            }
        }

        public Visibility AppointmentBarVisibility
        {
            get => _appointmentBarVisibility;
            private set
            {
                _appointmentBarVisibility = value;
                OnPropertyChanged("AppointmentBarVisibility");
            }
        }

        #endregion

        #region ProcessApproval members

        /// <summary>
        /// Both read through the assigned request model, so ProcessRequestModel must be set first.
        /// </summary>
        public string ProcessTitle => _processRequestModel.ProcessTitle;

        public string StatusText => _processRequestModel.Request.STATUS;

        public Visibility BookedAppointmentVisibility
        {
            get => _bookedAppointmentVisibility;
            set
            {
                _bookedAppointmentVisibility = value;
                OnPropertyChanged("BookedAppointmentVisibility");
            }
        }

        public Visibility PickAppointmentVisibility
        {
            get => _pickAppointmentVisibility;
            set
            {
                _pickAppointmentVisibility = value;
                OnPropertyChanged("PickAppointmentVisibility");
            }
        }

        /// <summary>
        /// Formats in the current culture, and reading it runs the AppointmentDateTime getter with
        /// its write-back.
        /// </summary>
        public string FormattedAppointmentTime => AppointmentDateTime.HasValue
            ? AppointmentDateTime.Value.ToString()
            : string.Empty;

        /// <summary>
        /// A stored booked date wins. Otherwise the first option's date gets a fixed time: "AM"
        /// adds " 10:00", "PM" adds " 14:00", anything else adds nothing, giving midnight. So an
        /// OPTION_DATE_1 of d with "PM" parses as "d 14:00". Convert.ToDateTime parses with the
        /// current culture and throws on text that is not a date. With the pick panel collapsed,
        /// that value is only returned. With it visible, it is stored through the setter and then
        /// returned.
        /// </summary>
        public DateTime? AppointmentDateTime
        {
            get
            {
                if (_processRequestModel.Request.BOOKED_APPT_DATETIME.HasValue)
                    return _processRequestModel.Request.BOOKED_APPT_DATETIME;

                var optionTime = _processRequestModel.Request.OPTION_DATE_1 +
                                 (_processRequestModel.Request.OPTION_TIME_1 == "AM"
                                     ? " 10:00"
                                     : _processRequestModel.Request.OPTION_TIME_1 == "PM"
                                         ? " 14:00"
                                         : "");
                if ((PickAppointmentVisibility == Visibility.Collapsed))
                    return new DateTime?(Convert.ToDateTime(optionTime));

                // The setter's SetDetailCode reads this getter again; by then the booked date is
                // set, so the first branch returns and there is no loop.
                AppointmentDateTime = new DateTime?(Convert.ToDateTime(optionTime));
                return _processRequestModel.Request.BOOKED_APPT_DATETIME;
            }
            set
            {
                // Keeps the request's date and time text in step with the booked value, using the
                // current culture's short formats, and clears both when null.
                _processRequestModel.Request.BOOKED_APPT_DATETIME = value;
                var appointmentDateTime = _processRequestModel.Request.BOOKED_APPT_DATETIME;
                _processRequestModel.Request.APPOINTMENT_DATE = appointmentDateTime != null
                    ? appointmentDateTime.Value.ToShortDateString()
                    : "";
                _processRequestModel.Request.APPOINTMENT_TIME = appointmentDateTime != null
                    ? appointmentDateTime.Value.ToShortTimeString()
                    : "";

                // The detail code depends on whether the booked day matches the first option's
                // day, so it is recomputed on every change.
                SetDetailCode();

                OnPropertyChanged("AppointmentDateTime");
                OnPropertyChanged("FormattedAppointmentTime");
                SaveCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Empty when nothing is selected, which blocks Save in the booked, pick-panel case.
        /// </summary>
        public string ResourceName => _selectedResource == null ? string.Empty : _selectedResource.RESOURCE_NAME;

        /// <summary>
        /// Only replacing the list raises a change and opens the drop-down when it is non-empty.
        /// In-place adds raise nothing, so ResourceScrollChanged refreshes the combo box itself.
        /// </summary>
        public IList<SchdResource> ResourceList
        {
            get => _resourceList;
            private set
            {
                _resourceList = value;
                OnPropertyChanged("ResourceList");

                if (_resourceList != null)
                {
                    View.SetResourceComboBoxOpen(_resourceList.Count > 0);
                }
            }
        }

        /// <summary>
        /// A null selection leaves the earlier provider ID and name on the request, but
        /// ResourceName becomes empty.
        /// </summary>
        public SchdResource SelectedResource
        {
            get => _selectedResource;
            set
            {
                _selectedResource = value;

                if (_selectedResource != null)
                {
                    _processRequestModel.Request.PROVIDER_ID = _selectedResource.RESOURCEID;
                    _processRequestModel.Request.PROVIDER_NAME = _selectedResource.RESOURCE_NAME;
                }

                OnPropertyChanged("SelectedResource");
                OnPropertyChanged("ResourceName");
                SaveCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Stored on the request's NewMessage and sent only after a successful save.
        /// </summary>
        public string MessageToSend
        {
            get => _processRequestModel.Request.NewMessage;
            set
            {
                _processRequestModel.Request.NewMessage = value;
                OnPropertyChanged("MessageToSend");
            }
        }
        #endregion
        #endregion
        #endregion

        #region Methods
        public void OnClose()
        {
            View.Close();
        }

        /// <summary>
        /// Fetched on first use and fetched again on later reads while the result is null or empty.
        /// </summary>
        private IList<DETAIL_CODE> DetailCodeList
        {
            get
            {
                if (_detailCodeList == null || _detailCodeList.Count == 0)
                    _detailCodeList = _webServiceAPI.GetDetailCodeList();

                return _detailCodeList;
            }
        }

        /// <summary>
        /// Booked with a date gives DETCODE1 when the booked day equals OPTION_DATE_1's day and
        /// DETCODE2 otherwise, and null without a date. NotBooked gives DETCODE3 and sets STATUS to
        /// "Not Booked". Any other type gives null. Codes missing from the service list are created
        /// with only their ID.
        /// </summary>
        private void SetDetailCode()
        {
            DETAIL_CODE detailCode = null;
            switch (_processRequestModel.ProcessType)
            {
                case ProcessTypes.Booked:
                    if (AppointmentDateTime.HasValue)
                    {
                        // Only the date parts are compared, so booking the option day at any hour
                        // still gives DETCODE1.
                        if (Convert.ToDateTime(_processRequestModel.Request.OPTION_DATE_1).Date ==
                            AppointmentDateTime.Value.Date)
                        {
                            detailCode = DetailCodeList.FirstOrDefault(dc => dc.DETAIL_CODE_ID == "DETCODE1");
                            if (detailCode == null) detailCode = new DETAIL_CODE {DETAIL_CODE_ID = "DETCODE1"};
                        }
                        else
                        {
                            detailCode = DetailCodeList.FirstOrDefault(dc => dc.DETAIL_CODE_ID == "DETCODE2");
                            if (detailCode == null) detailCode = new DETAIL_CODE {DETAIL_CODE_ID = "DETCODE2"};
                        }
                    }

                    break;
                case ProcessTypes.NotBooked:
                    detailCode = DetailCodeList.FirstOrDefault(dc => dc.DETAIL_CODE_ID == "DETCODE3");
                    if (detailCode == null) detailCode = new DETAIL_CODE {DETAIL_CODE_ID = "DETCODE3"};
                    _processRequestModel.Request.STATUS = "Not Booked";
                    break;
            }

            _processRequestModel.Request.DetailCode = detailCode;

            OnPropertyChanged("StatusText");
        }

        /// <summary>
        /// Process types other than Booked and NotBooked leave the bar as it was.
        /// </summary>
        private void SetProcessType()
        {
            switch (_processRequestModel.ProcessType)
            {
                case ProcessTypes.Booked:
                    AppointmentBarVisibility = Visibility.Visible;
                    break;
                case ProcessTypes.NotBooked:
                    AppointmentBarVisibility = Visibility.Collapsed;
                    break;
            }
        }

        #region ErrorMessage

        /// <summary>
        /// Marks the message valid, with an empty title and text; needs _validationMessage
        /// non-null.
        /// </summary>
        public void InitialErrorMessage()
        {
            _validationMessage.IsValid = true;
            _validationMessage.Title = string.Empty;
            _validationMessage.Message = string.Empty;
        }
        #endregion

        #endregion

        #region OnPropertyChanged Declarations
        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName)
        {
            // The handler is copied first, so an unsubscribe between the check and the call cannot
            // null it.
            var propertyChangedEventHandler = PropertyChanged;
            if (propertyChangedEventHandler != null)
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Called by the view once typing pauses. Empty text, the literal values BOOK_ANY_PROVIDER
        /// and PROVIDER_NOT_FOUND, and text shorter than ClinicHResourceSearchCharMin are ignored,
        /// leaving the list and the last search unchanged. Otherwise the first page of results
        /// replaces the list, and a null result becomes an empty list.
        /// </summary>
        public void ResourceSearchStringChanged(string newSearchString)
        {
            if (string.IsNullOrEmpty(newSearchString) ||
                newSearchString == "BOOK_ANY_PROVIDER" ||
                newSearchString == "PROVIDER_NOT_FOUND") return;
            if (newSearchString.Length < Infrastructure.Keys.ClinicHResourceSearchCharMin) return;

            // Saved before searching so later pages continue this same search.
            _lastSearchString = newSearchString;
            var resourceList = _vistaDataAccessService.SearchSdecHResources(newSearchString, null);
            if (resourceList == null)
                ResourceList = new List<SchdResource>();
            else
            {
                ResourceList = resourceList;
                View.SetResourceComboBoxOpen(ResourceList.Count > 0);
            }
        }

        /// <summary>
        /// Loads the next page when the view reports scrolling near the bottom. With the flag
        /// false, the call only flips it back to true. With it true, work is done and the flag ends
        /// false, so calls alternate. An early return at the LastSub check leaves it true, so the
        /// next call also runs.
        /// </summary>
        public void ResourceScrollChanged(ScrollViewer scrollViewer)
        {
            var currentScrollPosition = scrollViewer.VerticalOffset;
            //Throttle 1: Combobox fires Scroll event many times, don't process after first hit
            if (_resourceScrollJustRan == false)
            {
                _resourceScrollJustRan = !_resourceScrollJustRan;
                return;
            }

            if (ResourceList != null && ResourceList.Count > 0)
            {
                // Throttle 2: Don't process again of last ran
                var lastSub = ResourceList[ResourceList.Count - 1].LastSub;
                var veryLastSub = _resourceVeryLastSub;
                _resourceVeryLastSub = lastSub;
                if (veryLastSub == lastSub) return;

                // Fetches resources after lastSub for the last accepted search.
                var moreResourceList = _vistaDataAccessService.SearchSdecHResources(_lastSearchString, lastSub);
                if (moreResourceList != null && moreResourceList.Count > 0)
                {
                    // Only resources whose RESOURCEID is not already listed are added, so
                    // overlapping pages do not repeat entries.
                    foreach (var moreResource in moreResourceList)
                    {
                        if (_resourceList.FirstOrDefault(r => r.RESOURCEID == moreResource.RESOURCEID) == null)
                            _resourceList.Add(moreResource);

                        if (ResourceList.FirstOrDefault(r => r.RESOURCEID == moreResource.RESOURCEID) == null)
                            ResourceList.Add(moreResource);
                    }

                    // Needs the concrete view. In-place adds raise no change, so Items.Refresh
                    // redraws the list, and the scroll position is then restored.
                    var _view = (ProcessRequestView)View;
                    _view.ResourceComboBox.Items.Refresh();
                    scrollViewer.ScrollToVerticalOffset(currentScrollPosition);
                }
            }

            _resourceScrollJustRan = !_resourceScrollJustRan;
        }
    }
    #endregion
}
