/*
 * Implements a WPF user control that lists appointment requests in a Telerik grid and turns a
 * chosen row into the current request for scheduling. Pressing Enter, double-clicking, using the
 * context menu or receiving a VAOS lookup event all lead into one selection routine. That routine
 * releases the previously held server lock and locks the new request. It then loads the patient's
 * details and either opens the clinic scheduler or resets the calendar. The lock identifier, its
 * type and a cancellation flag live in fields shared by the selection, unlock, apply and
 * context-menu paths. The remaining handlers set menu items by request type, MRTC role and the
 * view-only key, and also handle drag cues, paging past the last page and Ctrl shortcuts.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Controls;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Factories;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess.Services;
using ClinSchd.Modules.Ribbon.Styles;
using ClinSchd.Modules.Ribbon.Views;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.DragDrop;

using ClinSchd.Modules.Ribbon.Schedule;
using BELBERIA.Domain.Entities.Appointment.Requests;
using BELBERIA.Domain.Entities.Appointment.Responses;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using BELBERIA.Presentation.Infrastructure.Resources;
using BELBERIA.Presentation.Infrastructure.Views;

namespace ClinSchd.Modules.Ribbon.Schedule
{
    /// <summary>
    /// Interaction logic for PatientQueueView.xaml
    /// </summary>
    public partial class PatientQueueView : UserControl, IPatientQueueView
    {
        /// <summary>
        /// Request last handled by this view. The context-menu handler sets it, and the
        /// contact-check helpers, EditViewRequest and TransferApptRequestToEwl read it, so those
        /// helpers depend on it being set first.
        /// </summary>
        private AppointmentRequest _selectedAppointmentRequest;
        /// <summary>
        /// Set when a right-click selects a row. ApplySelectedRequest consumes it, so the next
        /// Enter or double-click only records the selection instead of running the full
        /// lock-and-load routine.
        /// </summary>
        private bool _isRightClickSelect;
        /// <summary>
        /// Holds the result of the most recent ConfirmUser dialog. It is kept only as the value
        /// that ConfirmUser returns.
        /// </summary>
        private bool _bDialogResult;
        /// <summary>
        /// Lock identifier returned by the data service's LockAppointmentRequest. An empty string
        /// means this view holds no lock. UnlockAppointmentRequest and ApplySelectedRequest clear
        /// it after a release.
        /// </summary>
        private string _lockedRecord;
        /// <summary>
        /// Request type of the locked record. It is passed to the failure message when the lock
        /// cannot be released.
        /// </summary>
        private string _lockedRecordType;
        private OVIDDataTableRepository _adt;
        /// <summary>
        /// Page index captured in WaitList_Changing. WaitList_Changed later pushes it back onto the
        /// pager.
        /// </summary>
        private int _curPageIndex;
        /// <summary>
        /// True when the last selection attempt was abandoned: lock failure, missing patient, no
        /// desired date, or a view-only user on an MRTC parent. The selection routine resets it to
        /// false only when it runs to its end, so after an early return it stays true for the
        /// caller to inspect.
        /// </summary>
        private bool _waitListSelectionCancelled = false;
        /// <summary>
        /// When true, the next completed selection skips launching the scheduler and falls through
        /// to the calendar reset. The selection routine sets it back to false once it gets that
        /// far.
        /// </summary>
        public bool IsRefreshOrClear { get; set; }

        public PatientQueueView(ISchedulePresentationModel model, IEventAggregator eventAggregator)
        {
            // The cast requires the concrete SchedulePresentationModel. Any other
            // ISchedulePresentationModel implementation throws InvalidCastException here. The
            // setter stores the model as the DataContext, which XAML bindings use.
            Model = (SchedulePresentationModel)model;
            // This call is required by the designer.
            InitializeComponent();
            // Row styles: the first (dark) for veteran requests while the VAR service is not up, the
            // second for the other rows.
            Style gvRowColumnStyle1 = new Style();
            gvRowColumnStyle1.TargetType = typeof(GridViewRow);
                gvRowColumnStyle1.Setters.Add(new Setter { Property = Control.BackgroundProperty, Value = new SolidColorBrush(Colors.DarkGray) });
            Style gvRowColumnStyle2 = new Style();
            gvRowColumnStyle2.TargetType = typeof(GridViewRow);
                gvRowColumnStyle2.Setters.Add(new Setter { Property = Control.BackgroundProperty, Value = new SolidColorBrush(Colors.White) });
                gvRowColumnStyle2.Setters.Add(new Setter { Property = DragDropManager.AllowDragProperty, Value = true });
            Style gvRowColumnStyle3 = new Style();
            gvRowColumnStyle3.TargetType = typeof(GridViewRow);
                gvRowColumnStyle3.Setters.Add(new Setter { Property = Control.BackgroundProperty, Value = (SolidColorBrush)(new BrushConverter().ConvertFrom("#F0F0F0")) });
                gvRowColumnStyle3.Setters.Add(new Setter { Property = DragDropManager.AllowDragProperty, Value = true });
            // The selector picks between the two styles per row. It receives the event aggregator,
            // presumably so it can switch styles when the service state changes.
            GrAdmittedPatients.RowStyleSelector = new VeteranRequestTypeStyle(eventAggregator)
            {
                VaosServiceUpStyle = gvRowColumnStyle2,
                VaosServiceDownStyle = gvRowColumnStyle1
            };
            // With AlternationCount 2, rows alternate between two alternation indices, which the
            // grid uses for striped rows.
            GrAdmittedPatients.AlternationCount = 2;
            // All four drag-and-drop hooks are registered on the grid itself, so the handlers
            // below receive the grid as sender.
            RadDragAndDropManager.AddDropQueryHandler(GrAdmittedPatients, OnDropQuery);
            RadDragAndDropManager.AddDropInfoHandler(GrAdmittedPatients, OnGridViewDropInfo);
            RadDragAndDropManager.AddDragQueryHandler(GrAdmittedPatients, OnGridViewDragQuery);
            RadDragAndDropManager.AddDragInfoHandler(GrAdmittedPatients, OnGridViewDragInfo);
            // A single space serves as the "nothing recently unlocked" marker. The private
            // UnlockAppointmentRequest also substitutes it when the key is null.
            Keys.LastRecordUnlocked = " ";
            // The subscription runs on the UI thread because it touches the grid. The final false
            // means the aggregator does not keep a strong reference to this subscriber.
            eventAggregator.GetEvent<ClearRMGridFilters>().Subscribe(ClearRMGridFilters, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// The boolean argument is ignored. Every publication of the event clears all of the grid's
        /// filter descriptors.
        /// </summary>
        private void ClearRMGridFilters(bool clearAllFilters)
        {
            this.GrAdmittedPatients.FilterDescriptors.Clear();
        }

        public SchedulePresentationModel Model
        {
            // Returns null when the DataContext has been replaced with something other than a
            // SchedulePresentationModel. Most handlers below dereference Model without a check.
            get { return this.DataContext as SchedulePresentationModel; }
            set { DataContext = value; }
        }

        public RadGridView PatientQueueRadGridView
        {
            get
            {
                return this.GrAdmittedPatients;
            }
        }
        public RadDataPager AdmittedPatientsDataPager
        {
            get
            {
                return this.AdmittedPatientsPager;
            }
        }

        /// <summary>
        /// Displays Yes/No confirmation dialogue.
        /// </summary>
        public bool ConfirmUser(string message, string caption)
        {
            // Delegates to the shared Keys dialog with a question icon and remembers the answer
            // before returning it.
            _bDialogResult = Keys.ConfirmUser(this, message, caption, false, MessageBoxImage.Question);
            return _bDialogResult;
        }

        /// <summary>
        /// Displays Alert dialog.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        public void AlertUser(string message, string caption)
        {
            Keys.AlertUser(this, message, caption, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Releases the server lock this view holds, if any. Nothing is done when _lockedRecord is
        /// empty or contains the current LastRecordUnlocked marker; with the marker at its default
        /// single space, any identifier containing a space is skipped. On failure it shows the
        /// owner's name, flags the selection as cancelled, clears the grid selection and returns
        /// false, and the lock fields keep their values. On success it clears both lock fields and
        /// returns true.
        /// </summary>
        private bool UnlockAppointmentRequest(DataAccessService dataAccessService)
        {
            if (!string.IsNullOrEmpty(_lockedRecord) && !_lockedRecord.Contains(Keys.LastRecordUnlocked ?? " "))
            {
                // The marker is reset before the call, so a record id matched against an earlier
                // marker value is not carried over to later calls.
                Keys.LastRecordUnlocked = " ";
                string userName = string.Empty;

                if (!dataAccessService.UnlockAppointmentRequest(_lockedRecord, ref userName, true))
                {
                    //Show message, Unable to unlock the record
                    Keys.DisplayFailToUnlockRecordMessage(_lockedRecordType, userName);
                    _waitListSelectionCancelled = true;
                    PatientQueueRadGridView.SelectedItem = null;
                    return false;
                }
                _lockedRecord = string.Empty;
                _lockedRecordType = string.Empty;
            }
            return true;
        }

        /// <summary>
        /// Central selection routine. It closes open schedules, releases the old lock, and locks
        /// the new request. It refreshes the patient context, then either launches the clinic
        /// scheduler or publishes a calendar reset. Every abandonment path sets
        /// _waitListSelectionCancelled, clears the grid selection and returns early.
        /// launchSchedulerParam false, as from the context menu, stops the scheduler from opening
        /// while the rest of the routine still runs. A null request only releases the current lock.
        /// </summary>
        private void WaitListPatients_SelectionChanged(AppointmentRequest selectedAppointmentRequest, bool launchSchedulerParam = true)
        {
            // These two events run before any lock work, so a selection that is later cancelled
            // has still closed the schedules and cleared the clinic choice.
            Model.EventAggregator.GetEvent<CloseSchedulesEvent>().Publish("SelectedRequestChanging");
            Model.EventAggregator.GetEvent<UnselectClinicEvent>().Publish("CLEAR");
            Keys.SendPatientData = true;
            _waitListSelectionCancelled = false;
            var dataAccessService = (DataAccessService)Model.DataAccessService;
            if (selectedAppointmentRequest != null)
            {
                // The model's selection is set before locking. After a failed lock, the model
                // still refers to this request while the grid selection is cleared.
                this.Model.SelectedAppointmentRequest = selectedAppointmentRequest;
                // Lock current appointment request and save lock identifier and type in class variables
                if (selectedAppointmentRequest == null || selectedAppointmentRequest.FileIdentifier != _lockedRecord)
                {
                    if (!UnlockAppointmentRequest(dataAccessService))
                    {
                        _waitListSelectionCancelled = true;
                        PatientQueueRadGridView.SelectedItem = null;
                        return;
                    }
                    // The field is cleared so that LockAppointmentRequest can fill it by ref with
                    // the new identifier. Only the type is known before the call.
                    _lockedRecord = string.Empty;
                    _lockedRecordType = selectedAppointmentRequest.AppointmentRequestType;
                    string errMess = string.Empty;
                    bool? status = dataAccessService.LockAppointmentRequest(selectedAppointmentRequest,
                        ref _lockedRecord, ref errMess);
                    
                    // A null status means the lock call itself could not complete and leads to a
                    // warning. False means the lock was refused and leads to an alert. True falls
                    // through with _lockedRecord filled.
                    if (status != null)
                    {
                        if (!(bool)status)
                        {
                            // Refusals whose text ends with this suffix use the dedicated
                            // lock-failure message. Other refusals go to a generic alert.
                            if (errMess.EndsWith("VETERAN Request Lock Failure"))
                                Keys.DisplayUnableToLockMessage(selectedAppointmentRequest.AppointmentRequestType, errMess);
                            else
                            {
                                var caption = "Appointment Request Selection";
                                // Error text may carry its own caption after a caret. For example,
                                // "Record in use^Locked" shows "Record in use" captioned "Locked".
                                // Contains("^") guarantees that index 1 exists, and text after a
                                // second caret is dropped.
                                if (errMess.Contains("^"))
                                {
                                    var splitErrMess = errMess.Split('^');
                                    errMess = splitErrMess[0];
                                    caption = splitErrMess[1];
                                }
                                Keys.AlertUser(this, errMess,
                                    caption, System.Windows.MessageBoxImage.Asterisk);
                            }
                            // The lock fields are reset to empty, so a refused lock leaves nothing
                            // for UnlockAppointmentRequest to release later.
                            _lockedRecord = "";
                            _waitListSelectionCancelled = true;
                            PatientQueueRadGridView.SelectedItem = null;
                            return;
                        }
                    }
                    else
                    {
                        var caption = "Appointment Request Selection";
                        if (errMess.Contains("^"))
                        {
                            var splitErrMess = errMess.Split('^');
                            errMess = splitErrMess[0];
                            caption = splitErrMess[1];
                        }
                        Keys.WarnUser(this, errMess,
                           caption); ;
                        _lockedRecord = "";
                        _waitListSelectionCancelled = true;
                        PatientQueueRadGridView.SelectedItem = null;
                        return;
                    }
                    
                }
                // CONSULT and PROCEDURE requests are not tied to a clinic resource. Every other
                // type has its resource id looked up from the clinic ien and name, and later steps
                // pass that id to GetSdecResource.
                if (selectedAppointmentRequest.AppointmentRequestType != "CONSULT"
                    && selectedAppointmentRequest.AppointmentRequestType != "PROCEDURE"
                    )
                {
                    selectedAppointmentRequest.ClinicResourceId
                            = this.Model.DataAccessService.
                                    GetResourceIdByClinicIdAndName
                                        (selectedAppointmentRequest.ClinicIen,
                                            selectedAppointmentRequest.ClinName,
                                            false, //no check inactivate flag
                                            false //no check of resource for consults
                                        ); ;
                }
                // A view-only user cannot proceed with an MRTC parent. The lock taken above is
                // still held in _lockedRecord at this point.
                if (selectedAppointmentRequest.IsMRTCParent && Keys.LoggedInUserSDECViewOnlyKey)
                {
                    _waitListSelectionCancelled = true;
                    PatientQueueRadGridView.SelectedItem = null;
                    return;
                }

                // Published globally before the patient checks. The early-return branches below
                // set it back to null when the selection is abandoned.
                Keys.SelectedAppointmentRequest = selectedAppointmentRequest;

                var patient = selectedAppointmentRequest.Patient;

                // The call may replace the patient object through the ref argument, so the
                // possibly refreshed instance is written back onto the request. A prompt result of
                // "0" abandons the selection and clears the patient search fields.
                var currentPrompt = Model.DataAccessService.GetPatientSelectionPrompts(selectedAppointmentRequest.Patient.IEN, ref patient, false, true);
                selectedAppointmentRequest.Patient = patient;
                if (currentPrompt == "0")
                {
                    //patient Care Alert: patient is MISSING from patient file Cancel request
                    Model.PatientList = new List<Patient>();
                    Model.View2.PatientSearchString = "";
                    Model.PatientName = "";
                    _waitListSelectionCancelled = true;
                    PatientQueueRadGridView.SelectedItem = null;
                    Keys.SelectedAppointmentRequest = null;
                    return;
                }
                else
                {

                    ObservableCollection<FuturePatientAppointment> futureAppointments;
                    DataTable spSet;
                    // First selection of a different patient. The routine loads that patient's
                    // future appointments and special-needs preferences, publishes
                    // PatientSelectedEvent and returns. The scheduler and calendar steps below run
                    // only when a request of the already selected patient is chosen.
                    if (Keys.SelectedPatient == null || selectedAppointmentRequest.Patient.IEN != Keys.SelectedPatient.IEN)
                    {
                        Keys.SelectedPatient = selectedAppointmentRequest.Patient;
                        selectedAppointmentRequest.Patient.LoadRMGrid = true;
                        futureAppointments = dataAccessService.GetFutureAppointments(selectedAppointmentRequest.Patient.IEN);
                        Model.View.UpdateFutureAppointments(futureAppointments);
                        spSet = dataAccessService.GetPatientSpecialNeedsPreferences(selectedAppointmentRequest.Patient.IEN);
                        selectedAppointmentRequest.Patient.Preferences.Clear();
                        foreach (DataRow row in spSet.Rows)
                        {
                            // A RETURNCODE column marks a status-only result table. Every row is
                            // skipped, so the preference list stays empty after the Clear above.
                            if (spSet.Columns.Contains("RETURNCODE"))
                                continue;
                            selectedAppointmentRequest.Patient.Preferences.Add(row["PREF_TEXT"].ToString());
                        }
                        Model.View.UpdateSpecialNeedsRibbon(selectedAppointmentRequest.Patient.Preferences);
                        Model.EventAggregator.GetEvent<PatientSelectedEvent>().Publish(selectedAppointmentRequest.Patient);                        
                        return;
                    }
                    else
                    {
                        // Flags that the chosen request's clinic name matches the globally
                        // selected request's clinic name. The flag is only ever set true here,
                        // never cleared.
                        if (Keys.SelectedAppointmentRequest != null && selectedAppointmentRequest.ClinName == Keys.SelectedAppointmentRequest.ClinName)
                            Keys.SameClinicSelected = true;

                        // A clinic-based request with no desired date, or any clinic-based
                        // selection made right after the Clear button, is abandoned. Either way
                        // the one-shot ClearButtonPressed flag is consumed.
                        if ((String.IsNullOrEmpty(selectedAppointmentRequest.DesiredApptDateShortString) || Keys.BooleanFlags.ClearButtonPressed) && 
                            selectedAppointmentRequest.AppointmentRequestType != "CONSULT"
                            && selectedAppointmentRequest.AppointmentRequestType != "PROCEDURE")
                        {
                            Keys.BooleanFlags.ClearButtonPressed = false;
                            _waitListSelectionCancelled = true;
                            PatientQueueRadGridView.SelectedItem = null;
                            Keys.SelectedAppointmentRequest = null;
                            return;
                        }

                        Model.SelectPatient(selectedAppointmentRequest.Patient);

                        // The desired date is stored before AppointmentSelectedEvent, so handlers
                        // of that call can read it.
                        Keys.RequestKeys.CurrentSelectedDesiredDate = selectedAppointmentRequest.DesiredApptDateShortString;
                        Model.AppointmentSelectedEvent(selectedAppointmentRequest);
                        
                        Model.View.UpdatePatientSearchText(this.Model.SelectedAppointmentRequest.Patient.Name);
                    }
                }




                // The first successful selection reveals the pending appointments panel and moves
                // focus to the patient search box. Later selections leave focus alone.
                if (!Model.ArePendingAppointmentsVisible)
                {
                    Model.View.FocusPatientSearch();
                    Model.ArePendingAppointmentsVisible = true;
                }            
                
                this._selectedAppointmentRequest = selectedAppointmentRequest;

                // Falls back to today when the request has no desired date. For example, an empty
                // DesiredApptDateShortString becomes today's short date string.
                if (string.IsNullOrEmpty(Keys.RequestKeys.CurrentSelectedDesiredDate))
                    Keys.RequestKeys.CurrentSelectedDesiredDate = DateTime.Today.ToShortDateString();

                SchdResource resource = null;              
                if (selectedAppointmentRequest.AppointmentRequestType != "CONSULT"
                    && selectedAppointmentRequest.AppointmentRequestType != "PROCEDURE"
                    )
                {
                    // Fetches the clinic resource for the id resolved above. IsAsync is cleared
                    // before the resource is handed to the scheduler display command.
                    resource = Model.DataAccessService.GetSdecResource(selectedAppointmentRequest.ClinicResourceId);
                    if (resource != null)
                        resource.IsAsync = false;
                }

                if(selectedAppointmentRequest.AppointmentRequestType == "CONSULT"
                    || selectedAppointmentRequest.AppointmentRequestType == "PROCEDURE"
                    )
                {
                    // For CONSULT and PROCEDURE requests, the model's current resource schedule is
                    // closed by publishing its hospital location id. Nothing is published when
                    // there is no resource or it has no location id.
                    if (this.Model.Resource != null
                        && !String.IsNullOrEmpty(Model.Resource.HOSPITAL_LOCATION_ID)
                        )
                        this.Model.EventAggregator.GetEvent<CloseSchedulesEvent>().Publish(this.Model.Resource.HOSPITAL_LOCATION_ID);
                }
                else if (!Model.AppointmetRequestTypeViewNoneChecked || (resource != null
                      && resource.Clinic == null)
                    )
                { 
                    // Backfills the clinic ien and name from the attached Clinic object when the
                    // request carries no ien of its own. This runs only when the request-type
                    // filter is not "none" or the resource has no clinic.
                    if (String.IsNullOrEmpty(selectedAppointmentRequest.ClinicIen) &&
                            selectedAppointmentRequest.Clinic != null)
                    {
                        selectedAppointmentRequest.ClinicIen = selectedAppointmentRequest.Clinic.ClinicIen;
                        selectedAppointmentRequest.ClinName = selectedAppointmentRequest.Clinic.ClinicName;
                    }
                    
                    
                }
                var isOpenSchedulerNecessary = true;
                // The scheduler is considered only when the view is not in a refresh or clear and
                // the request is clinic based. Otherwise isOpenSchedulerNecessary stays true and
                // the calendar reset below runs instead.
                if (!IsRefreshOrClear)
                    if (selectedAppointmentRequest.AppointmentRequestType != "CONSULT"
                    && selectedAppointmentRequest.AppointmentRequestType != "PROCEDURE"
                    )
                {
                    var canLaunchScheduler = true;
                    
                    if (resource != null)
                    {
                        // For APPT and veteran requests whose resource clinic has a location id,
                        // the scheduler opens only when the request's merged service specialty
                        // equals the resource's clinic name, ignoring case.
                        if (Keys.Methods.IsApptOrVet(selectedAppointmentRequest.AppointmentRequestType))
                        {
                            if (resource.Clinic != null && resource.Clinic.HOSPITAL_LOCATION_ID != null)
                                canLaunchScheduler =
                                selectedAppointmentRequest.ClinicServiceSpecialtyMerge.ToUpper() ==
                                resource.ClinicName.ToUpper();
                        }
                        else if (selectedAppointmentRequest.AppointmentRequestType == "PtCSch")
                        {
                            // A PtCSch request whose resource has a location id but no clinic
                            // cannot be shown. The user is alerted and the scheduler stays closed.
                            if (!String.IsNullOrEmpty(resource.HOSPITAL_LOCATION_ID) && resource.Clinic == null)
                            {
                                AlertUser("Clinic Schedule for selected PtCSch Request cannot be displayed because the assigned clinic does not have a PtCSch Reminder Letter defined.", "PtCSch Request Selection");
                                canLaunchScheduler = false;
                            }
                        }
                    }

                    // All three conditions must hold. A successful launch sets
                    // isOpenSchedulerNecessary to false, which suppresses the calendar reset.
                    if (canLaunchScheduler && launchSchedulerParam && resource != null)
                    {
                        Model.ExecuteSchedulerDisplayCommand(resource);
                        isOpenSchedulerNecessary = false;
                    }
                }
                // Without a launched scheduler, the calendar moves to the desired date, clamped so
                // it is never before today. For example, a desired date three days ago publishes
                // today, and one next Monday publishes that Monday. A request with no desired date
                // publishes nothing.
                if (isOpenSchedulerNecessary)
                {
                    if (selectedAppointmentRequest.DesiredApptDate != null)
                    {
                        var start = selectedAppointmentRequest.DesiredApptDate.Value.Date;
                        if(((DateTime)(selectedAppointmentRequest.DesiredApptDate)).Date.CompareTo(DateTime.Today) < 0)
                            start = DateTime.Today;
                        Model.EventAggregator.GetEvent<ResetCalendarEvent>().Publish(start);
                    }                      
                }
                // Reached only after a full selection. Early returns leave IsRefreshOrClear as it
                // was for the next attempt.
                IsRefreshOrClear = false;
            }
            else
            {
                // A null request releases whatever lock is held and clears the grid selection.
                // Because this path reaches the reset below, _waitListSelectionCancelled ends
                // false even if the unlock failed.
                UnlockAppointmentRequest(dataAccessService);
                PatientQueueRadGridView.SelectedItem = null;
            }

            // The "none" request-type filter flag is one-shot. Any selection pass that reaches
            // this point turns it off.
            if (Model.AppointmetRequestTypeViewNoneChecked) Model.AppointmetRequestTypeViewNoneChecked = false;
            // Reaching the end means the selection completed, so callers read the flag as not
            // cancelled.
            _waitListSelectionCancelled = false;

        }


        /// <summary>
        /// Handles every context-menu command. The uppercased item header is the command key. The
        /// clicked row's request becomes _selectedAppointmentRequest and is run through the
        /// selection routine without launching the scheduler. The command then runs only if that
        /// selection was not cancelled. VIEW REQUEST on a CONSULT or PROCEDURE opens the consult
        /// detail window and skips the selection step entirely. Any exception is logged and
        /// swallowed.
        /// </summary>
        private void PatientContextMenu_ItemClick(object sender, RadRoutedEventArgs e)
        {
            try
            {
                // Model.SelectedAppointmentRequest is set by the right-button-down handler before
                // the menu opens. Without it the click does nothing.
                if (this.Model.SelectedAppointmentRequest == null)
                    return;

                if (this.PatientContextMenu.GetClickedElement<GridViewRow>().Item == null)
                    return;

                

                var item = e.Source as RadMenuItem;
                string header = null;
                if (item != null && item.Header != null)
                    header = item.Header.ToString().ToUpper();

                _selectedAppointmentRequest = this.PatientContextMenu.GetClickedElement<GridViewRow>().Item as AppointmentRequest;

                if (_selectedAppointmentRequest != null)
                {

                    if (header == "VIEW REQUEST" && (_selectedAppointmentRequest.AppointmentRequestType == "CONSULT"
                        || _selectedAppointmentRequest.AppointmentRequestType == "PROCEDURE"))
                    {
                        var patientConsultDetailText = Model.DataAccessService.GetConsultDetails(_selectedAppointmentRequest.ConsultationRequestIen.ToString());
                        var patientConsultDetail = new PatientConsultDetail() { PatientConsultAlertInfo = patientConsultDetailText };
                        var displayWindow = false;
                        // At most one consult detail window is opened. The check is on any window
                        // owned by the main window whose title starts with that prefix, whatever
                        // consult it shows.
                        foreach (Window w in Keys.MainWindow.OwnedWindows)
                        {
                            if (w.Title.StartsWith("Patient Consult Detail"))
                            {
                                displayWindow = true;
                                break;
                            }
                        }
                        if (!displayWindow)
                        {
                            CLaunchWindow.LaunchWindow(patientConsultDetail, "Patient Consult Detail - " + _selectedAppointmentRequest.ConsultationRequestIen.ToString(),
                                600, 700, "PatientConsultDetail", true, false, false, true);
                        }
                        return;
                    }

                    // Contact attempts are loaded before selection, so the CONTACT ATTEMPTS
                    // command and the contact checks work on fresh data.
                    Model.LoadContactAttempts(_selectedAppointmentRequest);
                }

                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // The inner finally restores the cursor even if selection throws. The outer
                    // catch logs the exception and lets the switch below run anyway.
                    try
                    {
                        WaitListPatients_SelectionChanged(_selectedAppointmentRequest, false);
                    }
                    finally
                    {
                        Mouse.OverrideCursor = null;
                    }

                    // A lock failure, missing patient or other abandonment set this flag, and the
                    // menu command is then skipped entirely.
                    if (_waitListSelectionCancelled)
                        return;

                }
                catch (Exception ex)
                {
                    TraceLog.LogInfo(ex.Source, ex.GetType().ToString(), ex.Message);
                }

                
                switch (header)
                {
                    case "DEATH":
                    case "REMOVED/NON-VA CARE":
                    case "REMOVED/SCHEDULED-ASSIGNED":
                    case "REMOVED/VA CONTRACT CARE":
                    case "REMOVED/NO LONGER NECESSARY":
                    case "ENTERED IN ERROR":
                    case "TRANSFERRED":
                    case "CHANGED CLINIC":
                        
                        // Requests that need multiple appointments go to the MRTC cancel dialog,
                        // and only for dispositions that IsValidMRTCDisposition accepts. Other
                        // dispositions on such requests do nothing. Single-appointment requests
                        // are removed directly with the header as the disposition.
                        if (_selectedAppointmentRequest != null && _selectedAppointmentRequest.MultipleAppointmentsRequired)
                        {
                            if (Keys.WaitListDispositions.IsValidMRTCDisposition(header))
                            {
                                Model.EventAggregator.GetEvent<LaunchMRTCCancelDialog>().Publish(new LaunchMRTCCancelDialogArgs(_selectedAppointmentRequest, null, header, null));
                            }
                        }
                        else
                        {
                            //remove appointment request from Admitted Patients and add into 
                            //the correct disposition list in the memory
                            Model.RemoveAppointmentRequest(_selectedAppointmentRequest, header);
                        }
                        break;
                    case "CLEAR WORKSPACE":
                        // Clears the whole in-memory grid collection. No locks or server records
                        // are touched here.
                        Model.AdmittedPatients.Clear();
                        break;
                    case "CONTACT ATTEMPTS":
                        Model.EventAggregator.GetEvent<LaunchContactAttemptDialogEvent>().Publish(Model.SelectedAppointmentRequest);
                        break;

                    case "FAILURE TO RESPOND":
                    case "MOVED":
                    case "DECEASED":
                    case "DOESN'T WANT VA SERVICES":
                    case "RECEIVED CARE AT ANOTHER VA":
                    case "OTHER":
                        // FAILURE TO RESPOND on a non-parent request first checks patient-contact
                        // completion. Answering No to the warning aborts the disposition.
                        if (header == "FAILURE TO RESPOND" && _selectedAppointmentRequest != null && !_selectedAppointmentRequest.IsMRTCParent)
                            if (!patientContactWarning())
                                return;
                        // The null-conditional compares only when a request exists. A request with
                        // a zero PtCSch ien goes through the wait-list or MRTC removal path. Any
                        // other value is removed as a PtCSch request.
                        if (_selectedAppointmentRequest?.PtCSchRequestIen == 0)
                        {
                            if (_selectedAppointmentRequest != null && _selectedAppointmentRequest.IsMRTCParent)
                            {
                                if (Keys.WaitListDispositions.IsValidMRTCDisposition(header))
                                    Model.EventAggregator.GetEvent<LaunchMRTCCancelDialog>().Publish(new LaunchMRTCCancelDialogArgs(_selectedAppointmentRequest, null, header, null));
                                else
                                {
                                    // A parent MRTC request with a disposition that
                                    // IsValidMRTCDisposition rejects is refused with an error
                                    // dialog.
                                    TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Disposition Error", "Parent MRTC Requests may not be dispositioned as Failure to Respond.", Keys.MainWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.Ok);
                                }
                            }
                            else
                                Model.RemoveAppointmentRequest(_selectedAppointmentRequest, header);
                        }
                        else
                            Model.RemovePtCSchRequest(_selectedAppointmentRequest, header);
                        break;
                    case "TRANSFER TO EWL":
                        TransferApptRequestToEwl();
                        break;
                    case "VIEW REQUEST":
                        EditViewRequest(_selectedAppointmentRequest, false);
                        break;
                    case "EDIT REQUEST":
                        EditViewRequest(_selectedAppointmentRequest, true);
                        break;
                    // AUDIT REPORT opens the same edit dialog as EDIT REQUEST.
                    case "AUDIT REPORT":
                        EditViewRequest(_selectedAppointmentRequest, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                TraceLog.LogInfo(ex.Source, ex.GetType().ToString(), ex.Message);
            }
        }

        /// <summary>
        /// True only when the request has contact data and its non-mental-health contact count is
        /// satisfied. A null PatientContact counts as not satisfied.
        /// </summary>
        private bool isNonMentalHealthContactsSatisfied()
        {
            if (_selectedAppointmentRequest.PatientContact != null
                && _selectedAppointmentRequest.PatientContact.IsNonMentalHealthContactsSatisfied)
                return true;
            return false;
        }
        /// <summary>
        /// Same rule as above for the mental-health contact requirement. It also returns false when
        /// PatientContact is null.
        /// </summary>
        private bool isMentalHealthContactsSatisfied()
        {
            if (_selectedAppointmentRequest.PatientContact != null
                && _selectedAppointmentRequest.PatientContact.IsMentalHealthContactsSatisfied)
                return true;
            return false;
        }
        /// <summary>
        /// With a clinic ien, the clinic's stop codes come back as a caret-separated string. The
        /// result is true when the first code lies in 500..599 (Range(500, 100)) or the second
        /// equals 125. Unparsable or missing parts count as 0. For example, "502^300" gives true
        /// and "310^125" gives true. Without a clinic ien, the specialty ien is checked through the
        /// IsServiceSpecialtyMentalHealth service request. With neither ien, the result is false.
        /// </summary>
        private bool isMentalHealthClinic()
        {
            if (!string.IsNullOrEmpty(_selectedAppointmentRequest.ClinicIen))
            {
                var stopCode =
                    Model.DataAccessService.GetClinicStopCodes(PatientContactRequestFactory.CreateStopCodeRequestParams(_selectedAppointmentRequest));

                var splitStopCode = stopCode.Split('^');
                if (splitStopCode.Length > 0)
                {
                    var a_stopCode = 0;
                    var b_stopCode = 0;
                    int.TryParse(splitStopCode[0], out a_stopCode);
                    if (splitStopCode.Length > 1)
                        int.TryParse(splitStopCode[1], out b_stopCode);
                    if (Enumerable.Range(500, 100).Contains(a_stopCode))
                        return true;
                    if (b_stopCode == 125)
                        return true;
                }
            }
            else if (!string.IsNullOrEmpty(_selectedAppointmentRequest.SpecialtyIen))
            {
                var clinReq = new IsServiceSpecialtyMentalHealthRequestData(_selectedAppointmentRequest.SpecialtyIen);
                var rr = (new ServiceRequestHandler()).ProcessRequest(new ServiceRequest("IsServiceSpecialtyMentalHealth", clinReq));

                // The response object is cast to bool only after a success status. Any other
                // status gives false.
                if (rr.Status == ServiceRequestStatus.Success && (bool)rr.ResponseObject)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true to proceed with the disposition. For a clinic that isMentalHealthClinic
        /// accepts, unsatisfied mental-health contacts prompt. Otherwise, including such a clinic
        /// whose mental-health contacts are satisfied, unsatisfied non-mental-health contacts
        /// prompt. Only when no prompt is needed does it return true without asking.
        /// </summary>
        private bool patientContactWarning()
        {
            if (isMentalHealthClinic() && !isMentalHealthContactsSatisfied())
                return showPatientContactWarning();
            else if (!isNonMentalHealthContactsSatisfied())
                return showPatientContactWarning();
            else
                return true;

        }

        private bool showPatientContactWarning()
        {
            var btnPress = true;
            var message = "The required number of Patient Contacts has NOT been completed for this request."
                                +Environment.NewLine+Environment.NewLine+"Are you sure you want to remove this request?";
            // Yes in this dialog means "remove anyway" and returns true. No returns false and
            // stops the caller.
            btnPress = TELDANOMessageWindow.DisplayDialog(
                           TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Patient Contacts",
                           message,
                           Keys.MainWindow,
                           TELDANOMessageWindowDisplayEnum.TELDANOMessageType.YesNo);
            return btnPress;
        }

        /// <summary>
        /// Opens the request dialog in view or edit mode. RTC requests cannot be edited. A missing
        /// patient (prompt "0") aborts. After the dialog, a false DialogResult restores the patient
        /// context views. A true result in edit mode reloads the grid from the global wait-list
        /// tables and reselects the updated request by UniqueID.
        /// </summary>
        private void EditViewRequest(AppointmentRequest selectedAppointmentRequest, bool isEdit)
        {
            if (isEdit && selectedAppointmentRequest.AppointmentRequestType == "RTC")
            {
                MessageBox.Show("You cannot edit a RTC Request!",
                                    "Not Allowed", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            Keys.SelectedPatient = selectedAppointmentRequest.Patient;
            var patient = selectedAppointmentRequest.Patient;

            var currentPrompt = Model.DataAccessService.GetPatientSelectionPrompts(selectedAppointmentRequest.Patient.IEN, ref patient, false, true);
            selectedAppointmentRequest.Patient = patient;
            // The wait cursor that callers may have set is cleared before the patient-prompt check
            // ends, so an aborted load leaves a normal cursor.
            Mouse.OverrideCursor = null;
            if (currentPrompt == "0")
            {
                //patient Care Alert: patient is MISSING from patient file Cancel request
                return;
            }
            try
            {
                var dataAccessService = Model.DataAccessService;
                // Reads the patient from _selectedAppointmentRequest, not from the parameter. From
                // the context menu both refer to the same request.
                var patientFromAppointmentRequest = _selectedAppointmentRequest.Patient;
                var selectedPatient = dataAccessService.GetPatient(ref patientFromAppointmentRequest);

                IList<Patient> patientList = new List<Patient>();

                var requestManagement = new RequestManagement(Model.DataAccessService, Model.EventAggregator,
                                                              selectedAppointmentRequest,
                                                              isEdit ? RequestManagement.Mode.EditRequest : RequestManagement.Mode.ViewRequest);
                LoadSpecialNeeds(_selectedAppointmentRequest);
                // PtCSch requests get a narrower window: 575 against 625 wide, with a height of
                // 700.
                var width = requestManagement.AppointmentRequest.AppointmentRequestType == "PtCSch" ? 575 : 625;
                CLaunchWindow.LaunchWindow(requestManagement, requestManagement.Title, width,
                                                700, "", false, true, false, true);
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    System.Windows.Forms.Application.DoEvents();
                    // DialogResult is read right after LaunchWindow returns. The patient list is
                    // rebuilt with the single refreshed patient.
                    if (!requestManagement.DialogResult)
                    {
                        Model.View2.UpdateSpecialNeedsFutureAppointmentsAndDemoInfo(selectedPatient);
                        Model.PatientList = patientList;
                        Model.PatientList.Add(selectedPatient);
                        Model.PatientName = selectedPatient.Name;
                    }
                    else if (isEdit)
                    {
                        // The grid is refilled from AllAppointmentRequests with RefreshWaitList
                        // turned off. The selection is cleared and pending UI work is flushed
                        // before the match by UniqueID is selected, so the grid sees a real
                        // change. The row is then scrolled into view when found.
                        Keys.BooleanFlags.RefreshWaitList = false;
                        Model.AdmittedPatients.Clear();
                        foreach (var apptReq in Keys.AppointmentRequestWaitListTables.AllAppointmentRequests)
                            Model.AdmittedPatients.Add(apptReq);

                        Model.SelectedAppointmentRequest = null;
                        System.Windows.Forms.Application.DoEvents();
                        Model.SelectedAppointmentRequest =
                            Model.AdmittedPatients.FirstOrDefault(
                                r => r.UniqueID == requestManagement.UpdatedAppointmentRequest.UniqueID);

                        if (Model.SelectedAppointmentRequest != null)
                            GrAdmittedPatients.ScrollIntoViewAsync(Model.SelectedAppointmentRequest, GrAdmittedPatients.Columns[0], null, null);
                    }
                    // Lets queued UI work run before and after a 250 ms pause, then clears the
                    // cursor in finally.
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(250);
                    System.Windows.Forms.Application.DoEvents();
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
            catch (Exception ex)
            {
                TraceLog.LogInfo(ex.Source, ex.GetType().ToString(), ex.Message);
            }
        }

        /// <summary>
        /// Reuses the request dialog in EwlTransfer mode. The request's type is switched to "EWL"
        /// while the dialog is open and restored on cancel. Returns true when the flow completes
        /// and false when an exception is logged.
        /// </summary>
        private bool TransferApptRequestToEwl()
        {
            try
            {
                var dataAccessService = Model.DataAccessService;

                var patientFromAppointmentRequest = _selectedAppointmentRequest.Patient;
                var selectedPatient = dataAccessService.GetPatient(ref patientFromAppointmentRequest);

                IList<Patient> patientList = new List<Patient>();
                var selectedApptReq = _selectedAppointmentRequest;
                var requestManagement = new RequestManagement(Model.DataAccessService, Model.EventAggregator,
                                                              selectedApptReq, RequestManagement.Mode.EwlTransfer);

                var orignalType = requestManagement.AppointmentRequest.AppointmentRequestType;
                requestManagement.AppointmentRequest.AppointmentRequestType = "EWL";
                // ServiceRelated is preset for the dialog. With no SCVisit value it follows the
                // connection percentage, so 60 gives true and 40 gives false. Otherwise any
                // SCVisit other than "NO" gives true.
                if (String.IsNullOrEmpty(selectedApptReq.Patient.SCVisit))
                {
                    requestManagement.AppointmentRequest.Patient.ServiceRelated = requestManagement.AppointmentRequest.Patient.ServiceConnectionPercent >= 50;
                }
                else
                    requestManagement.AppointmentRequest.Patient.ServiceRelated = selectedApptReq.Patient.SCVisit != "NO";

                LoadSpecialNeeds(selectedApptReq);
                // The type was set to "EWL" just above, so this comparison picks the 625 width
                // here.
                var width = requestManagement.AppointmentRequest.AppointmentRequestType == "PtCSch" ? 575 : 625;
                CLaunchWindow.LaunchWindow(requestManagement, requestManagement.Title,
                                                width, 700, "", false, true, false, true);
                System.Windows.Forms.Application.DoEvents();
                if (!requestManagement.DialogResult)
                {
                    // On cancel, the type is set back to the original type.
                    requestManagement.AppointmentRequest.AppointmentRequestType = orignalType;
                    Model.View2.UpdateSpecialNeedsFutureAppointmentsAndDemoInfo(selectedPatient);
                    Model.PatientList = patientList;
                    Model.PatientList.Add(selectedPatient);
                    Model.PatientName = selectedPatient.Name;
                }
                else
                {
                    //change the type back
                    Keys.IsEwlTransfer = true;
                    // The updated request carries its original type while the wait-list entry is
                    // removed with the TransferredToEwl disposition. It becomes "EWL" again before
                    // the patient's wait-list records are reloaded with it.
                    requestManagement.UpdatedAppointmentRequest.AppointmentRequestType = orignalType;

                    //Remove/Delete from wait list
                    Model.RemoveAppointmentRequest(_selectedAppointmentRequest,
                                                   Keys.WaitListDispositions.TransferredToEwl);

                    requestManagement.UpdatedAppointmentRequest.AppointmentRequestType = "EWL";

                    Model.GetWaitListRecordsForSelectedPatient(
                        requestManagement.UpdatedAppointmentRequest.Patient.IEN, string.Empty, true, true,
                        requestManagement.UpdatedAppointmentRequest.AppointmentRequestType,
                        requestManagement.UpdatedAppointmentRequest.RequestManagmentIen,
                        requestManagement.UpdatedAppointmentRequest);

                    Keys.IsEwlTransfer = false;

                    // An empty payload asks subscribers to select a request without naming a
                    // specific one.
                    Model.EventAggregator.GetEvent<SelectRequestEvent>().Publish(string.Empty);
                }
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(250);
                System.Windows.Forms.Application.DoEvents();
                return true;
            }
            catch (Exception ex)
            {
                TraceLog.LogInfo(ex.Source, ex.GetType().ToString(), ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the patient's SpecialNeedsPreferences from the server table. Every row
        /// overwrites the remark, date and user fields, so the last row's values remain. Each
        /// PREF_TEXT sets its matching flag; texts without a case only reach the Preferences list.
        /// That list is appended to without clearing, so repeated calls add the same texts again. A
        /// table with a RETURNCODE column yields an empty preferences object.
        /// </summary>
        private void LoadSpecialNeeds(AppointmentRequest apptReq)
        {
            var dataAccessService = Model.DataAccessService;

            DataTable spSet = dataAccessService.GetPatientSpecialNeedsPreferences(apptReq.Patient.IEN);
            apptReq.Patient.SpecialNeedsPreferences = new SpecialNeedsPreferences();
            foreach (DataRow row in spSet.Rows)
            {
                if (spSet.Columns.Contains("RETURNCODE"))
                    continue;
                apptReq.Patient.SpecialNeedsPreferences.Remarks = row["REMARKS"].ToString();
                apptReq.Patient.SpecialNeedsPreferences.DateAdded = row["DATE_ADDED"].ToString();
                apptReq.Patient.SpecialNeedsPreferences.AddedByUserIen = row["ADDED_BY_USER_IEN"].ToString();
                apptReq.Patient.SpecialNeedsPreferences.AddedByUserName = row["ADDED_BY_USER_NAME"].ToString();
                apptReq.Patient.SpecialNeedsPreferences.DateInactivated = row["DATE_INACTIVATED"].ToString();
                apptReq.Patient.SpecialNeedsPreferences.InactivatedByUserIen = row["INACTIVATED_BY_USER_IEN"].ToString();
                apptReq.Patient.SpecialNeedsPreferences.InactivatedByUserName = row["INACTIVATED_BY_USER_NAME"].ToString();
                
                apptReq.Patient.Preferences.Add(row["PREF_TEXT"].ToString());
                var specialNeed = row["PREF_TEXT"].ToString();
                switch (specialNeed)
                {
                    case "ON STRETCHER":
                        apptReq.Patient.SpecialNeedsPreferences.OnStretcher = true;
                        break;
                    case "NEEDS ESCORT":
                        apptReq.Patient.SpecialNeedsPreferences.NeedsEscort = true;
                        break;
                    case "GENDER SPECIFIC PROVIDER":
                        apptReq.Patient.SpecialNeedsPreferences.GenderSpecificProvider = true;
                        break;
                    case "HEARING IMPAIRED":
                        apptReq.Patient.SpecialNeedsPreferences.HearingImpaired = true;
                        break;
                    case "SPECIAL MODE OF TRANSPORTATION":
                        apptReq.Patient.SpecialNeedsPreferences.SpecialModeOfTransportation = true;
                        break;
                    case "LANGUAGE PREFERENCE":
                        apptReq.Patient.SpecialNeedsPreferences.LanguagePreference = true;
                        break;
                    case "MORNING":
                        apptReq.Patient.SpecialNeedsPreferences.Am = true;
                        break;
                    case "AFTERNOON":
                        apptReq.Patient.SpecialNeedsPreferences.Pm = true;
                        break;
                    case "MONDAY":
                        apptReq.Patient.SpecialNeedsPreferences.Monday = true;
                        break;
                    case "TUESDAY":
                        apptReq.Patient.SpecialNeedsPreferences.Tuesday = true;
                        break;
                    case "WEDNESDAY":
                        apptReq.Patient.SpecialNeedsPreferences.Wednesday = true;
                        break;
                    case "THURSDAY":
                        apptReq.Patient.SpecialNeedsPreferences.Thursday = true;
                        break;
                    case "FRIDAY":
                        apptReq.Patient.SpecialNeedsPreferences.Friday = true;
                        break;
                    case "SATURDAY":
                        apptReq.Patient.SpecialNeedsPreferences.Saturday = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets item enablement each time the menu opens, based on the row under the click. A click
        /// outside a row, or on an item that is not an AppointmentRequest, disables the whole menu.
        /// The per-item rules run in order, and the view-only pass at the end overrides everything
        /// before it.
        /// </summary>
        private void PatientContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = this.PatientContextMenu.GetClickedElement<GridViewRow>();
                if (item == null)
                {
                    PatientContextMenu.IsEnabled = false;
                    return;
                }
                var req = item.Item as AppointmentRequest;
                if (req == null)
                {
                    PatientContextMenu.IsEnabled = false;
                    return;
                }

                PatientContextMenu.IsEnabled = true;
                // Within the loop, later checks override earlier ones for the same item. The
                // consult rule turns off all but View Request, the non-consult rule turns on all but
                // Transfer to EWL, and the MRTC, RTC and veteran rules then turn items back off.
                var apptMenu = PatientContextMenu.Items[0] as RadMenuItem;

                // Items[0] must be the appointment submenu. If it is something else, nothing below
                // runs and the menu stays enabled as set above.
                if (apptMenu == null) return;

                foreach (RadMenuItem menuItem in apptMenu.Items)
                    if (menuItem.Header != null)
                    {
                        var header = menuItem.Header.ToString().ToUpper();

                        // TRANSFER TO EWL is enabled only for APPT or VETERAN requests that do not
                        // need multiple appointments, and not for view-only users.
                        if (header == "TRANSFER TO EWL")
                        {
                            //transfer to ewl not available for mrtc request
                            var canBeTransfered = req.AppointmentRequestType == "APPT" || req.AppointmentRequestType == "VETERAN";
                            menuItem.IsEnabled = !req.MultipleAppointmentsRequired
                                                 && canBeTransfered && !Keys.LoggedInUserSDECViewOnlyKey;
                        }
                        else if (!Keys.WaitListDispositions.IsValidMRTCDisposition(header))
                        {
                            // Items that IsValidMRTCDisposition rejects are set here. View and
                            // edit are always enabled, and the rest are enabled only for
                            // single-appointment requests and non-view-only users.
                            if (header == "VIEW REQUEST" || header == "EDIT REQUEST" )
                                menuItem.IsEnabled = true;
                            else
                                menuItem.IsEnabled = !req.MultipleAppointmentsRequired && !Keys.LoggedInUserSDECViewOnlyKey;
                        }

                        //if Consult Request just enable for view request
                        if (req.AppointmentRequestType == "CONSULT"
                        || req.AppointmentRequestType == "PROCEDURE")
                        {
                            if (header != "VIEW REQUEST")
                            {
                                menuItem.IsEnabled = false;
                            }
                        }
                        else if (header != "TRANSFER TO EWL")
                        {
                            menuItem.IsEnabled = true;
                        }

                        if (req.MultipleAppointmentsRequired)
                        {
                            if (req.IsMRTCParent)
                            {
                                //cannot edit the parent
                                if (header == "EDIT REQUEST")
                                {
                                    menuItem.IsEnabled = false;
                                }
                            }
                            // For an MRTC child, every item starts disabled. Edit is enabled only
                            // if an appointment from the past 365 days onward is "CANCELLED BY
                            // PATIENT" or "NO-SHOW" for this request. Every other item is then
                            // enabled. The appointment query runs once for each menu item.
                            if (req.IsMRTCChild)
                            {
                                var canEditOrViewTheRequest = false;
                                menuItem.IsEnabled = false;
                                var futureAppointments = Model.DataAccessService.GetFutureAppointments(req.Patient.IEN, DateTime.Now.AddDays(-365));
                                foreach (var futureAppointment in futureAppointments)
                                {
                                    if ((futureAppointment.Status == "CANCELLED BY PATIENT" || futureAppointment.Status == "NO-SHOW")
                                        && req.RequestManagmentIen == futureAppointment.RequestID)
                                    {
                                        canEditOrViewTheRequest = true;
                                    }
                                }
                                if (header == "EDIT REQUEST" && !canEditOrViewTheRequest)
                                {
                                    menuItem.IsEnabled = false;
                                }                                    
                                else
                                {
                                    menuItem.IsEnabled = true;
                                }
                            }
                            if (header == "TRANSFER TO EWL")
                            {
                                menuItem.IsEnabled = false;
                            }
                        }

                        //Can't transfer RTC Requests
                        if (req.AppointmentRequestType == "RTC")
                        {
                            if (header == "TRANSFER TO EWL")
                            {
                                menuItem.IsEnabled = false;
                            }
                        }
                        
                        //Can't edit Veteran Requests
                        if (req.IsVeteran)
                        {
                            if (header == "EDIT REQUEST")
                            {
                                menuItem.IsEnabled = false;
                            }
                        }
                    }
                // The top-level menu is addressed by position: 1 for EWL, 3 and 5 as named.
                // Reordering the XAML items changes which menus these rules touch.
                var eWLMenu = PatientContextMenu.Items[1] as RadMenuItem;
                var removeMenu = PatientContextMenu.Items[5] as RadMenuItem;
                var clearWorkspaceMenu = PatientContextMenu.Items[3] as RadMenuItem;
                if (null != clearWorkspaceMenu)
                {
                    if (!Keys.LoggedInUserSDECViewOnlyKey) clearWorkspaceMenu.IsEnabled = true;
                }
                // The appointment submenu is usable only for APPT or veteran, W2VA, CONSULT and
                // PROCEDURE requests. The EWL menu is usable only for EWL requests, and the remove
                // menu only for PtCSch requests.
                apptMenu.IsEnabled = Keys.Methods.IsApptOrVet(req.AppointmentRequestType)
                                     || req.AppointmentRequestType == "W2VA"
                                     || req.AppointmentRequestType == "CONSULT"
                                     || req.AppointmentRequestType == "PROCEDURE"
                                     ;
                if (eWLMenu != null)
                    eWLMenu.IsEnabled = (req.AppointmentRequestType == "EWL");
                if (removeMenu != null)
                    removeMenu.IsEnabled = (req.AppointmentRequestType == "PtCSch");

                var contactAttemptsMenu = PatientContextMenu.Items[3] as RadMenuItem;
                if (contactAttemptsMenu != null && req.IsMRTCParent)
                {
                    contactAttemptsMenu.IsEnabled = false;
                }
                else
                {
                    if (contactAttemptsMenu != null) contactAttemptsMenu.IsEnabled = true;
                }
                
                // For view-only users, the appointment submenu ends with only View Request
                // enabled, whatever the rules above decided.
                if (Keys.LoggedInUserSDECViewOnlyKey)
                {
                    foreach (RadMenuItem menuItem in apptMenu.Items)
                    {
                        if (menuItem.Header != null)
                        {
                            var header = menuItem.Header.ToString().ToUpper();
                            if (Keys.LoggedInUserSDECViewOnlyKey && header == "VIEW REQUEST")
                            {
                                menuItem.IsEnabled = true;
                            }
                            else
                            {
                                menuItem.IsEnabled = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceLog.LogInfo(ex.Source, ex.GetType().ToString(), ex.Message);
            }
        }

        /// <summary>
        /// Disables the menu when the click was not on a row. PatientContextMenu_Opened re-enables
        /// it for valid rows.
        /// </summary>
        private void PatientContextMenu_Opening(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = this.PatientContextMenu.GetClickedElement<GridViewRow>();
                if (item == null)
                {
                    PatientContextMenu.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                TraceLog.LogInfo(ex.Source, ex.GetType().ToString(), ex.Message);
            }
        }

        private void OnDropQuery(object sender, DragDropQueryEventArgs e)
        {
            // Every drop onto the grid is accepted and marked handled.
            e.QueryResult = true;
            e.Handled = true;
        }

        private void OnGridViewDropInfo(object sender, DragDropEventArgs e)
        {

        }

        private void OnGridViewDragQuery(object sender, DragDropQueryEventArgs e)
        {
            try
            {
                // Only drags that start on a row are considered. Drags from headers or other parts
                // are ignored.
                if (!(e.Options.Source is GridViewRow))
                    return;

                if (sender is RadGridView grid)
                {
                    // Dragging is allowed only with at least one selected row, and the payload is
                    // the grid's live SelectedItems collection. This count check is what makes
                    // SelectedItems[0] in OnGridViewDragInfo non-empty.
                    e.QueryResult = grid.SelectedItems.Count > 0;
                    e.Options.Payload = grid.SelectedItems;
                }
                else
                {
                    e.QueryResult = true;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                TraceLog.LogInfo(ex.Source, ex.GetType().ToString(), ex.Message);
            }
        }
        /// <summary>
        /// While a row drag is in progress, the cue shows the first selected request's patient name
        /// on a cornsilk label. If the first item is not an AppointmentRequest, the raw payload is
        /// shown instead. Errors are logged, not rethrown.
        /// </summary>
        private void OnGridViewDragInfo(object sender, DragDropEventArgs e)
        {
            try
            {
                if (!(e.Options.Source is GridViewRow))
                    return;

                if (e.Options.Status == DragStatus.DragInProgress)
                {
                    if (sender is RadGridView grid)
                    {
                        ContentControl dragCue = new ContentControl();
                        if (grid.SelectedItems[0] is AppointmentRequest appt)
                            dragCue.Content = new Telerik.Windows.Controls.Label
                            {
                                Background = new SolidColorBrush(System.Windows.Media.Colors.Cornsilk),
                                Content = appt.Patient.Name
                            };
                        else
                            dragCue.Content = e.Options.Payload as IEnumerable;
                        e.Options.DragCue = dragCue;
                    }

                    e.Handled = true;
                }
                else if (e.Options.Status == DragStatus.DropPossible)
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                TraceLog.LogException(GetType().Name, "OnGridViewDragInfo", ex);
            }
        }

        /// <summary>
        /// Changing the wait-time choice clears the patient search text.
        /// </summary>
        private void WaitTimeValues_Change(object sender, SelectionChangedEventArgs e)
        {
            Model.View.UpdatePatientSearchText(string.Empty);
        }

        public void UpdateWaitTimeValue(string value)
        {
            // Null or empty maps to the all-days entry, so the combo box always receives a value
            // to select.
            if (string.IsNullOrEmpty(value))
                value = "WAIT TIME All Days";
            WaitTimesValue.SelectedValue = value;
        }

        private void AdmittedPatients_ElementExporting(object sender, GridViewElementExportingEventArgs e)
        {
            // During export, a column whose cell value is a combo box, such as the wait-time
            // header control, is written as the literal text "WAIT TIME" instead of the control
            // object.
            if (e.Context is GridViewDataColumn && e.Value is RadComboBox)
            {
                e.Value = "WAIT TIME";
            }
        }

        /// <summary>
        /// Restores the page captured in WaitList_Changing, but only while more records can be
        /// queried and the pager is past its first page. For example, with a captured index of 3
        /// and the pager now at 2, the pager is set back to 3.
        /// </summary>
        private void WaitList_Changed(object sender, PageIndexChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(Keys.WaitListQueryLastRec))
                    if (_curPageIndex >= 0 && AdmittedPatientsPager.PageIndex > 0)
                        AdmittedPatientsPager.PageIndex = _curPageIndex;
            }
            catch (Exception ex)
            {
                TraceLog.LogException(this.GetType().Name, "WaitList_Changed", ex);
            }
        }
        /// <summary>
        /// The target page is recorded only while WaitListQueryLastRec is non-empty. Moving beyond
        /// the last loaded page, for example to index 3 when PageCount is 3, asks the model to
        /// fetch more.
        /// </summary>
        private void WaitList_Changing(object sender, PageIndexChangingEventArgs e)
        {
            if (!string.IsNullOrEmpty(Keys.WaitListQueryLastRec))
                _curPageIndex = e.NewPageIndex;
            if (e.NewPageIndex > this.AdmittedPatientsPager.PageCount - 1 && !string.IsNullOrEmpty(Keys.WaitListQueryLastRec))
                Model.WaitList_Changing();
        }

        /// <summary>
        /// Only clicks that land on a TextBlock or Border inside a row select it. The right-click
        /// flag makes the next ApplySelectedRequest record the row without locking it.
        /// </summary>
        private void RequestGrid_MouseRightButtonUpEvent(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dependencyObject = e.OriginalSource as FrameworkElement;
                if (dependencyObject is TextBlock || dependencyObject is Border)
                {
                    var gvr = dependencyObject.ParentOfType<GridViewRow>();
                    if (gvr != null)
                    {
                        this._isRightClickSelect = true;
                        gvr.IsSelected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                TraceLog.LogException(this.GetType().Name, "RequestGrid_MouseRightButtonUpEvent", ex);
            }
        }

        /// <summary>
        /// Shortcuts act only when Control alone is held. Ctrl+G selects and focuses the first row.
        /// Ctrl+W makes the header cells tabbable and focuses the first one. Ctrl+Up and Ctrl+Down
        /// step the selection.
        /// </summary>
        public void HotKeyHandler(Key k)
        {
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (k)
                {
                    case Key.G:
                        if (GrAdmittedPatients.HasItems)
                        {
                            GrAdmittedPatients.SelectedItem = GrAdmittedPatients.Items[0];
                            GrAdmittedPatients.ScrollIntoView(GrAdmittedPatients.SelectedItem);
                            GrAdmittedPatients.Focus();
                        }
                        break;
                    case Key.W:
                        var headerCells = GrAdmittedPatients.ChildrenOfType<GridViewHeaderCell>();
                        foreach (var cell in headerCells)
                        {
                            cell.IsTabStop = true;
                            // Each Ctrl+W attaches this handler to every header cell again.
                            cell.KeyDown += FilteringControl_KeyDown;
                        }
                        var firstCell = headerCells.FirstOrDefault();
                        if (firstCell != null)
                        {
                            firstCell.Focus();
                        }
                        break;
                    case Key.Up:
                        MoveFocusToPrevRow();
                        break;
                    case Key.Down:
                        MoveFocusToNextRow();
                        break;
                }
            }
        }

        /// <summary>
        /// Down on a focused header cell opens its first popup, such as the filter popup, if it is
        /// closed.
        /// </summary>
        private void FilteringControl_KeyDown(object sender, KeyEventArgs e)
        {
            GridViewHeaderCell senderCell = (GridViewHeaderCell)sender;
            if (e.Key == Key.Down)
            {
                var popup = senderCell.ChildrenOfType<Popup>().FirstOrDefault();
                if (popup != null && !popup.IsOpen)
                {
                    popup.IsOpen = true;
                }
            }
        }
        private void MoveFocusToNextRow()
        {
            if (GrAdmittedPatients.HasItems)
            {
                // IndexOf returns -1 when nothing is selected, so the first Ctrl+Down selects row
                // 0. At the last row nothing changes.
                int current = GrAdmittedPatients.Items.IndexOf(GrAdmittedPatients.SelectedItem);
                if (GrAdmittedPatients.Items.Count > current + 1)
                {
                    GrAdmittedPatients.SelectedItem = GrAdmittedPatients.Items[current + 1];
                    GrAdmittedPatients.ScrollIntoView(GrAdmittedPatients.SelectedItem);
                    GrAdmittedPatients.Focus();
                }
            }
        }
        private void MoveFocusToPrevRow()
        {
            if (GrAdmittedPatients.HasItems)
            {
                int current = GrAdmittedPatients.Items.IndexOf(GrAdmittedPatients.SelectedItem);
                // At row 0, or with no selection (index -1), nothing moves.
                if (!(current - 1 < 0))
                {
                    GrAdmittedPatients.SelectedItem = GrAdmittedPatients.Items[current - 1];
                    GrAdmittedPatients.ScrollIntoView(GrAdmittedPatients.SelectedItem);
                    GrAdmittedPatients.Focus();
                }
            }
        }

        /// <summary>
        /// Scrolls to the selected row using the first column. Nothing happens without a selection.
        /// </summary>
        public void ScrollSelectedRowIntoView()
        {
            if(GrAdmittedPatients.SelectedItem!=null)
                GrAdmittedPatients.ScrollIntoViewAsync(GrAdmittedPatients.SelectedItem, GrAdmittedPatients.Columns[0], null);
        }

        private void GrAdmittedPatients_Drop(object sender, System.Windows.DragEventArgs e)
        {
        }

        /// <summary>
        /// Acts only on payloads sent with the "VAOS_REQUEST_RETURN" sender. The scheduler is
        /// launched only when the payload carries a request. A null request takes the unlock-only
        /// path of the selection routine.
        /// </summary>
        public void HandleVAOSRequestFound(VAR_RequestLookupEventPayload payload)
        {
            if (payload.Sender == "VAOS_REQUEST_RETURN")
            {
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    WaitListPatients_SelectionChanged(payload.AppointmentRequest,
                                                        payload.AppointmentRequest != null);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Enter applies the highlighted row. Up and Down clear both the model's and the global
        /// selected request, so arrowing through rows does not keep the old request active until
        /// Enter is pressed.
        /// </summary>
        private void GrAdmittedPatients_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ApplySelectedRequest();
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Model.SelectedAppointmentRequest = null;
                Keys.SelectedAppointmentRequest = null;
            }
        }

        /// <summary>
        /// When the grid highlights a different request than the model holds, the held lock is
        /// released and both selected-request references are cleared. The new row is loaded only
        /// when it is applied by Enter or double-click.
        /// </summary>
        private void GrAdmittedPatients_OnSelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            var request = GrAdmittedPatients?.SelectedItem as AppointmentRequest;
            if (request != null)
            {
                if (Model.SelectedAppointmentRequest != null)
                {
                    if (Model.SelectedAppointmentRequest != request)
                    {
                        //unlock record
                        this.UnlockAppointmentRequest();
                        Model.SelectedAppointmentRequest = null;
                        Keys.SelectedAppointmentRequest = null;
                        Model.IsRequestSelected = false;
                        
                    }
                }
            }
        }

        private void GrAdmittedPatients_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                ApplySelectedRequest();
            }
        }

        /// <summary>
        /// Applies the grid's highlighted row. While an EWL transfer runs, the selection is
        /// dropped. After a right-click select, the row is only recorded in the model. Otherwise
        /// the full selection routine runs under a wait cursor. If the selected item is not an
        /// AppointmentRequest, the lock is released directly and both lock fields are cleared even
        /// if the release failed.
        /// </summary>
        private void ApplySelectedRequest()
        {
            try
            {
                if (GrAdmittedPatients.SelectedItem == null)
                    return;

                this.Model.SelectedAppointmentRequest = GrAdmittedPatients.SelectedItem as AppointmentRequest;
                AppointmentRequest selectedAppointmentRequest = null;
                if (this.Model.SelectedAppointmentRequest != null)
                {
                    Model.IsRequestSelected = true;
                    selectedAppointmentRequest = this.Model.SelectedAppointmentRequest;

                    if (this.Model.SelectedAppointmentRequest == null && selectedAppointmentRequest != null && !selectedAppointmentRequest.IsVeteran)
                        Model.EventAggregator.GetEvent<VAR_CloseRequestDetailsDialog>().Publish(this.GetType().Name);
                }

                if (Keys.IsEwlTransfer)
                {
                    this.PatientQueueRadGridView.SelectedItem = null;
                    _isRightClickSelect = false;
                    return;
                }

                
                if (selectedAppointmentRequest != null)
                {
                    if (_isRightClickSelect)
                    {
                        _isRightClickSelect = false;
                        if (selectedAppointmentRequest!=null)
                            Model.SelectedAppointmentRequest = selectedAppointmentRequest;

                        return;
                    }
                    Mouse.OverrideCursor = Cursors.Wait;
                    try
                    {
                        WaitListPatients_SelectionChanged(selectedAppointmentRequest);
                    }
                    finally
                    {
                        Mouse.OverrideCursor = null;
                    }
                }
                else
                {
                    _isRightClickSelect = false;
                    Keys.SelectedAppointmentRequest = null;
                    Keys.SelectedAppointmentInitialDesiredDate = null;

                    if (!string.IsNullOrEmpty(_lockedRecord))
                    {
                        string userName = string.Empty;
                        if (!Model.DataAccessService.UnlockAppointmentRequest(_lockedRecord, ref userName, true))
                            //Show message, Unable to unlock the record

                            Keys.DisplayFailToUnlockRecordMessage(_lockedRecordType, userName);
                    }
                    _lockedRecord = string.Empty;
                    _lockedRecordType = string.Empty;
                }
            }
            catch (Exception ex)
            {
                TraceLog.LogInfo(ex.Source, ex.GetType().ToString(), ex.Message);
            }
        }

        /// <summary>
        /// Records the highlighted row in the model before the context menu opens.
        /// PatientContextMenu_ItemClick returns early without this.
        /// </summary>
        private void GrAdmittedPatients_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.GrAdmittedPatients.SelectedItem == null)
                return;
            this.Model.SelectedAppointmentRequest = this.GrAdmittedPatients.SelectedItem as AppointmentRequest;
        }

        private void PatientQueueView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The default keyboard command provider is replaced with the custom one, but only when
            // the grid already has a provider.
            if (this.GrAdmittedPatients.KeyboardCommandProvider != null)
            {
                this.GrAdmittedPatients.KeyboardCommandProvider = new CustomKeyboardCommandProvider(GrAdmittedPatients);
            }
        }

        /// <summary>
        /// Public entry for releasing the held lock, used by the selection-change handler. A failed
        /// release marks the selection cancelled and clears the grid selection. Exceptions are
        /// logged, not rethrown.
        /// </summary>
        public void UnlockAppointmentRequest()
        {
            try
            {
                //unlock the record if necessary
                var dataAccessService = (DataAccessService)Model.DataAccessService;
                if(!UnlockAppointmentRequest(dataAccessService))
                {
                    _waitListSelectionCancelled = true;
                    PatientQueueRadGridView.SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                TraceLog.LogInfo(ex.Source, ex.GetType().ToString(), ex.Message);
            }            
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Passes the link's URI to Process.Start, which opens it with the system's default
            // handler.
            System.Diagnostics.Process.Start(e.Uri.ToString());
        }
    }
}
