/*
 * Runs the ribbon's patient workflow. A patient arrives through the search dialog
 * (FindPatient_Click, then OnPatientSelected, then SelectPatient), which runs the selection
 * prompts and hands the result to PatientChanged. PatientChanged records the patient on the model,
 * refreshes every patient panel and publishes PatientSelectedEvent. ClearPatient undoes the same
 * state in Keys, on the model and on the controls. New requests, the request query and user
 * preferences open as modal windows, and their outcome is passed back to the presentation model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Input;
using BELBERIA.Domain.Entities.Patient;
using BELBERIA.Presentation.PatientSelection.Views;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess.Views;
using ClinSchd.Modules.Ribbon.ViewModels;
using ClinSchd.Modules.Ribbon.Views;

namespace ClinSchd.Modules.Ribbon.Schedule
{
    /// <summary>
    /// The ribbon: patient search and the selected patient's details (flags, eligibility, future
    /// appointments, special needs), a new request for the patient, the request query form, the
    /// user preferences and the place of the VAR button.
    /// </summary>
    public partial class ScheduleView : UserControl, IScheduleView
    {
        /// <summary>
        /// Built again by each UpdatePatientFlags call rather than changed in place, so a caller
        /// holding the old PatientFlags value keeps the old lines.
        /// </summary>
        private PatientPrompt _patientFlags;
        /// <summary>
        /// Read when the flags button is clicked, not when the prompt is built; ClearPatient sets
        /// it to null, and then the click does nothing.
        /// </summary>
        private Patient _flagsPatient;

        public ScheduleView(ISchedulePresentationModel model)
        {
            // The cast throws for any other ISchedulePresentationModel implementation; because the
            // model is stored as the DataContext, XAML bindings on this view read from it.
            Model = (SchedulePresentationModel)model;
            InitializeComponent();
        }

        public SchedulePresentationModel Model
        {
            // Read back through DataContext, so if DataContext is replaced with another type,
            // Model returns null.
            get { return DataContext as SchedulePresentationModel; }
            set { DataContext = value; }
        }

        public string PatientSearchString
        {
            get { return PatientSearchText.Text; }
            set { PatientSearchText.Text = value; }
        }

        public PatientPrompt PatientFlags
        {
            get { return _patientFlags; }
        }

        public void FocusPatientSearch()
        {
            // Focus() sets logical focus and Keyboard.Focus also gives the box keyboard focus, so
            // typing goes straight into the search text.
            PatientSearchText.Focus();
            Keyboard.Focus(PatientSearchText);
        }

        public void UpdatePatientSearchText(string patientName)
        {
            PatientSearchText.Text = patientName;
        }

        public void UpdateFutureAppointments(ObservableCollection<FuturePatientAppointment> futurePatientAppointments)
        {
            // Each appointment becomes one display string joined by two spaces, e.g. request 17
            // with status "PENDING" and no cancellation shows "17  PENDING"; a null collection
            // sets ItemsSource to null, which empties the list.
            LstFutureAppointments.ItemsSource = futurePatientAppointments?
                .Select(a => a.RequestID + "  " + a.Status + (a.CancellationDateTime.HasValue ? "  " + a.CancellationDateTime.Value.ToShortDateString() : string.Empty))
                .ToList();
        }

        public void UpdateFutureAppointmentsOnly(Patient patient)
        {
            // A null patient empties the list without calling the data service.
            UpdateFutureAppointments(patient == null ? null : Model.DataAccessService.GetFutureAppointments(patient.IEN));
        }

        public void UpdatePatientFlags(Patient patient)
        {
            _flagsPatient = patient;
            // A null patient gets an empty prompt, a disabled button and the label "Patient Flags
            // (0)"; a patient with 3 flags gets "Patient Flags (3)".
            var lines = patient == null ? new List<string>() : FlagLines(patient);
            _patientFlags = new PatientPrompt(lines, false);
            // The button is enabled only when the patient has at least one flag.
            BtnPatientFlags.IsEnabled = patient != null && patient.PatientFlags.Count > 0;
            BtnPatientFlags.Content = "Patient Flags (" + (patient == null ? 0 : patient.PatientFlags.Count) + ")";
        }

        /// <summary>
        /// Each flag name is followed by its detail lines, if any; e.g. two flags where only the
        /// first has 2 details give 4 lines. Both the prompt and the popup text use these lines.
        /// </summary>
        private static List<string> FlagLines(Patient patient)
        {
            var lines = new List<string>();
            foreach (var flag in patient.PatientFlags)
            {
                lines.Add(flag.FlagName);
                if (flag.FlagDetails != null)
                    lines.AddRange(flag.FlagDetails);
            }
            return lines;
        }

        private void PatientFlags_Click(object sender, RoutedEventArgs e)
        {
            if (_flagsPatient == null)
                return;
            // The popup text is built again from the stored patient and joined with newlines; it
            // is not taken from the prompt.
            var patientDemographics = new PatientDemographics
            {
                TotalFlags = _flagsPatient.PatientFlags.Count,
                PatientAlertInfo = string.Join(Environment.NewLine, FlagLines(_flagsPatient))
            };
            CLaunchWindow.LaunchWindow(patientDemographics, "Patient Flags - " + _flagsPatient.Name, 400, 350, "PatientDemographics", true, true, false, true);
        }

        public void UpdateSpecialNeedsRibbon(List<string> preferences)
        {
            // A copy is bound because the patient's Preferences list is cleared and refilled on
            // each refresh, and the list control should not share it.
            LstSpecialNeeds.ItemsSource = preferences == null ? null : new List<string>(preferences);
        }

        public void UpdateSpecialNeedsFutureAppointmentsAndDemoInfo(Patient patient)
        {
            // Refreshes every patient-dependent panel in turn: appointments, special needs, info
            // text, eligibility and flags.
            if (patient == null)
            {
                ClearPatient();
                return;
            }
            UpdateFutureAppointmentsOnly(patient);
            var preferences = Model.DataAccessService.GetPatientSpecialNeedsPreferences(patient.IEN);
            // Cleared first so that refreshing the same patient again does not duplicate entries.
            patient.Preferences.Clear();
            // A reply table with a RETURNCODE column is not read as preferences, so the patient is
            // left with none; otherwise each row's PREF_TEXT becomes one entry.
            if (!preferences.Columns.Contains("RETURNCODE"))
                foreach (System.Data.DataRow row in preferences.Rows)
                    patient.Preferences.Add(row["PREF_TEXT"].ToString());
            UpdateSpecialNeedsRibbon(patient.Preferences);
            Set508PatientInfo(patient);
            ShowPatientEligability(patient);
            UpdatePatientFlags(patient);
        }

        public bool ConfirmUser(string message, string caption)
        {
            return Keys.ConfirmUser(this, message, caption, false, MessageBoxImage.Question);
        }

        public void AlertUser(string message, string caption, MessageBoxImage? icon = null)
        {
            // Without an icon, the alert shows the Asterisk icon.
            Keys.AlertUser(this, message, caption, icon ?? MessageBoxImage.Asterisk);
        }

        public void OpenNewRequestForPatient(Patient patient)
        {
            // An empty request type makes the user choose APPT or PtCSch first; the date is today
            // and no resource is preset.
            OpenNewRequestForPatient(patient, DateTime.Today, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Without a request type the user picks APPT or PtCSch first; closing that choice with
        /// none checked opens no request.
        /// </summary>
        public void OpenNewRequestForPatient(Patient patient, DateTime desiredDateTime, string resourceIEN, string resourceName, string requestType = "APPT")
        {
            // A patient without an IEN counts as no selection.
            if (patient == null || string.IsNullOrEmpty(patient.IEN))
            {
                AlertUser("Please select a patient first.", "New Request");
                return;
            }
            if (string.IsNullOrEmpty(requestType))
            {
                var requestTypeView = new AppointmentRequestTypeView();
                CLaunchWindow.LaunchWindow(requestTypeView, "Request Type", 200, 150, "AppointmentRequestType", false, true, true, true);
                if (requestTypeView.NoneChecked)
                {
                    Model.AppointmetRequestTypeViewNoneChecked = true;
                    return;
                }
                // A choice window closed without a type also returns, but it does not set the
                // model flag.
                if (string.IsNullOrEmpty(requestTypeView.AppointmentRequestType))
                    return;
                requestType = requestTypeView.AppointmentRequestType;
            }

            // A new RequestManagement is created on each call, and its AppointmentRequest is
            // filled in before its window opens.
            var requestManagement = new RequestManagement(Model.DataAccessService, Model.EventAggregator);
            var request = requestManagement.AppointmentRequest;
            request.Patient = patient;
            request.AppointmentRequestType = requestType;
            request.DesiredApptDate = desiredDateTime;
            request.ClinicResourceId = resourceIEN;
            request.ClinName = resourceName;
            // PtCSch requests get a window 575 wide; every other type gets 625.
            var width = requestType == "PtCSch" ? 575 : 625;
            CLaunchWindow.LaunchWindow(requestManagement, requestManagement.Title, width, 700, "", false, true, false, true);
            // Only a window closed with DialogResult true and an updated request reloads the
            // patient's wait-list records, passing that request's type, its ien and the request
            // itself.
            if (requestManagement.DialogResult && requestManagement.UpdatedAppointmentRequest != null)
                Model.GetWaitListRecordsForSelectedPatient(patient.IEN, string.Empty, true, true,
                    requestManagement.UpdatedAppointmentRequest.AppointmentRequestType,
                    requestManagement.UpdatedAppointmentRequest.RequestManagmentIen,
                    requestManagement.UpdatedAppointmentRequest);
        }

        public void RibbonBarHotKeysHandler(Key k)
        {
            // The modifiers must equal exactly Alt, so Alt+Shift+F, for example, is ignored; each
            // matched letter only moves focus to its button and does not click it.
            if (Keyboard.Modifiers != ModifierKeys.Alt)
                return;
            switch (k)
            {
                case Key.F: Keyboard.Focus(BtnFindPatient); break;
                case Key.L: Keyboard.Focus(BtnClearPatient); break;
                case Key.N: Keyboard.Focus(BtnNewRequest); break;
                case Key.Q: Keyboard.Focus(BtnRequestQuery); break;
                case Key.P: Keyboard.Focus(BtnUserPreferences); break;
            }
        }

        private void ScheduleView_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so the
            // key is unwrapped here before the letter is checked.
            RibbonBarHotKeysHandler(e.Key == Key.System ? e.SystemKey : e.Key);
        }

        /// <summary>
        /// Shows the patient on the ribbon; with a request type or from the New Request button it
        /// also opens a new request for the patient.
        /// </summary>
        public void PatientChanged(Patient patient, DateTime? desiredDateTime = null, string resourceIEN = "", string resourceName = "", string requestType = "", bool loadingFromSchedule = false, bool isFollowUp = false, bool fromNewReqBtn = false)
        {
            if (patient == null)
            {
                ClearPatient();
                return;
            }
            // PatientSelectedEvent is published only after Model.SelectPatient, the search text
            // and the panel refresh have run; the request window, if any, opens last.
            Model.SelectPatient(patient);
            UpdatePatientSearchText(patient.Name);
            UpdateSpecialNeedsFutureAppointmentsAndDemoInfo(patient);
            Model.EventAggregator.GetEvent<PatientSelectedEvent>().Publish(patient);
            // From the New Request button with no type given, OpenNewRequestForPatient first asks
            // for the type.
            if (fromNewReqBtn || !string.IsNullOrEmpty(requestType))
                OpenNewRequestForPatient(patient, desiredDateTime ?? DateTime.Today, resourceIEN, resourceName, requestType);
        }

        public void ChangeViewMode(string viewMode)
        {
            ViewModeText.Text = viewMode;
        }

        public void ClearPatientContext()
        {
            // Resets the shared selection in Keys and on the model without touching controls;
            // ClearPatient adds the control reset.
            Keys.SelectedPatient = null;
            Keys.SelectedAppointmentRequest = null;
            Model.SelectedAppointmentRequest = null;
            Model.PatientList = new List<Patient>();
            Model.PatientName = string.Empty;
        }

        public void ClearPatient()
        {
            ClearPatientContext();
            PatientSearchText.Text = string.Empty;
            PatientInfo.Text = string.Empty;
            PatientEligibility.Text = string.Empty;
            UpdateFutureAppointments(null);
            UpdateSpecialNeedsRibbon(null);
            UpdatePatientFlags(null);
        }

        private void ClearPatient_Click(object sender, RoutedEventArgs e)
        {
            ClearPatient();
            FocusPatientSearch();
        }

        public void Set508PatientInfo(Patient selectedPatient)
        {
            // The name, formatted SSN and formatted DOB are shown two spaces apart, and the same
            // text becomes the UI Automation name so assistive tools read it.
            PatientInfo.Text = selectedPatient == null ? string.Empty
                : selectedPatient.Name + "  " + selectedPatient.SSNFormatted + "  " + selectedPatient.DOBFormatted;
            AutomationProperties.SetName(PatientInfo, PatientInfo.Text);
        }

        public void ShowPatientEligability(Patient selectedPatient)
        {
            PatientEligibility.Text = selectedPatient == null ? string.Empty : selectedPatient.EligibilityName;
        }

        public void InjectVARButton(UserControl button)
        {
            // Replaces any button placed earlier.
            VARButtonHost.Content = button;
        }

        /// <summary>
        /// Loads the patient, shows the selection prompts (a "0" answer turns the patient down) and
        /// shows the patient; a patient found by a VAR lookup brings its request along.
        /// </summary>
        public void SelectPatient(Patient patient, bool isVARRequest = false, VAR_PatientLookupEventPayload payload = null)
        {
            if (patient == null)
                return;
            // The prompts call takes the patient by ref and may replace it, so the code after it
            // uses the returned object.
            var prompt = Model.DataAccessService.GetPatientSelectionPrompts(patient.IEN, ref patient, true, true);
            if (prompt == "0")
                return;
            PatientChanged(patient);
            // The VAR request is selected only after PatientChanged has run, so it is the last
            // selection change made.
            if (isVARRequest && payload != null && payload.AppointmentRequest != null)
                Model.SelectedAppointmentRequest = payload.AppointmentRequest;
        }

        private void PatientSearchText_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the same search dialog as the Find button; the typed text is not passed
            // to the dialog here.
            if (e.Key == Key.Return)
                FindPatient_Click(sender, e);
        }

        private void FindPatient_Click(object sender, RoutedEventArgs e)
        {
            var selectPatientView = new SelectPatientView(OnPatientSelected, Keys.MainWindow);
            selectPatientView.ShowDialog();
        }

        private void OnPatientSelected(VistaPatientSelection selection)
        {
            if (selection == null)
                return;
            // Only IEN and Name are filled here; SelectPatient's prompts call receives the patient
            // by ref and may fill it further.
            var patient = new Patient(Model.DataAccessService) { IEN = selection.Ien, Name = selection.Name };
            SelectPatient(patient);
        }

        private void NewRequest_Click(object sender, RoutedEventArgs e)
        {
            // Uses the shared Keys.SelectedPatient; if it is null or has no IEN, the user gets the
            // "select a patient first" alert.
            OpenNewRequestForPatient(Keys.SelectedPatient);
        }

        /// <summary>
        /// The query form loads the requests; when it was submitted the queue shows them.
        /// </summary>
        private void RequestQuery_Click(object sender, RoutedEventArgs e)
        {
            var queryForm = new WaitListQueryForm(Model.DataAccessService);
            CLaunchWindow.LaunchWindow(queryForm, "Request Query", 700, 600, "WaitListQueryForm", true, true, false, true);
            // A form closed without submitting leaves the queue as it is; otherwise the queue is
            // flagged with IsRefreshOrClear before the list reloads.
            if (queryForm.SubmitClicked)
            {
                Model.PatientQueueView.IsRefreshOrClear = true;
                Model.LoadWaitList();
            }
        }

        private void UserPreferences_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = new UserPreferencesVM(Model.DataAccessService);
            var view = new UserPreferencesV { DataContext = viewModel, Owner = Keys.MainWindow };
            viewModel.View = view;
            // The callback is wired before ShowDialog; null lines close the window without saving.
            viewModel.CloseCallback = lines =>
            {
                if (lines != null)
                    Model.SaveUserPreferences(lines);
                view.Close();
            };
            view.ShowDialog();
        }
    }
}
