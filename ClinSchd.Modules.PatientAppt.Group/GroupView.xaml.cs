/*
 * Drives a WPF appointment dialog for one patient, with all state held on the
 * GroupPresentationModel in DataContext plus a few static Keys flags. The constructor fills the
 * report choice and hooks the clinic combo's search and lost-focus handlers. GroupView_Loaded then
 * sets up the controls according to Model.Command and loads eligibilities. OKButton_Click checks
 * holiday, eligibility, clinic, appointment type, conflicts and overbooking before running the
 * model's save, then may offer a video visit and a patient letter, closes the host window and
 * publishes aggregator events. OnModelPropertyChanged re-runs the Mission Act eligibility check
 * and rejects start times before the clinic's display start hour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Controls;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.PatientAppt.Group.BenefitEligibility;
using ClinSchd.Modules.PatientAppt.Group.Factories;
using ClinSchd.Modules.PatientAppt.Helpers;
using BELBERIA.Domain.Entities.AppointmentRequest.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using BELBERIA.Presentation.Infrastructure.Resources;
using BELBERIA.Presentation.Infrastructure.Views;
using BELBERIA.Presentation.VideoVisit.Views;
using Telerik.Windows.Controls;

namespace ClinSchd.Modules.PatientAppt.Group
{
    /// <summary>
    ///     Interaction logic for GroupView.xaml
    /// </summary>
    public partial class GroupView : UserControl, IGroupView
    {
        /// <summary>
        /// Set true only at the end of GroupView_Loaded. SetAppointmentType reads it, so the
        /// request's own appointment type can be chosen only while loading is still in progress.
        /// </summary>
        private bool _isLoaded = false;

        /// <summary>
        /// Holds the last answer returned by ConfirmUser.
        /// </summary>
        private bool _bDialogResult = false;
        /// <summary>
        /// LoadReportSelection compares this with today. Because it starts as DateTime.Today and
        /// that method runs in the constructor, the 'Patient Letter' entry is added.
        /// </summary>
        public DateTime m_dStartTime = DateTime.Today;

        /// <summary>
        /// InitializeComponent must run first because the later steps touch ReportCombo and
        /// CmbServiceClinic, which the XAML creates. Clearing
        /// Keys.SelectedPatientAppointmentRequest resets that shared static slot each time a dialog
        /// is built.
        /// </summary>
        public GroupView()
        {
            InitializeComponent();
            LoadReportSelection();
            CmbServiceClinic.DoLostFocusProcess += CmbServiceClinic_OnLostFocus;
            CmbServiceClinic.DoSearchProcess += CmbServiceClinic_DoSearchProcess;
            Keys.SelectedPatientAppointmentRequest = null;
        }

        /// <summary>
        /// Read after a successful save: when it is null, empty or 'REMOVE', the user may be
        /// prompted to remove the originating request.
        /// </summary>
        public string RemoveRequestCommand { get; set; }

        /// <summary>
        /// Snapshot of the existing video visit, loaded during a Block and Move save of an
        /// appointment that has a video visit ID. It is passed to the video visit dialog as
        /// oldVideoVisit and stays null otherwise.
        /// </summary>
        private VideoVisit oldVVS { get; set; }

        /// <summary>
        /// A typed view of DataContext. The as-cast yields null when DataContext holds another
        /// type, and most handlers here dereference it without checking.
        /// </summary>
        public GroupPresentationModel Model { get => DataContext as GroupPresentationModel; set => DataContext = value; }

        /// <summary>
        /// Set to true after a successful save that goes through the second result branch, and to
        /// false when the model reports 'OVERBOOK FAILED'; otherwise it is left unchanged.
        /// </summary>
        public bool? DialogResult { get; set; }

        public new event EventHandler Closed;

        public event EventHandler<EventArgs> ShowPatientAppt = null;

        /// <summary>
        /// Only closes the host window. Nothing is saved and DialogResult is not touched.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// An existing video visit is assumed only when editing an appointment whose
        /// VVSAppointmentId is neither empty nor "0", and the ID passed on is blank in that same
        /// case. The button is disabled before the modal dialog opens, and the host window closes
        /// after the dialog returns, whatever the user did there.
        /// </summary>
        private void EditVVSButton_Click(object sender, RoutedEventArgs e)
        {
            var existingAppointment = Model.Command.ToUpper() == "EDIT APPOINTMENT" && (!string.IsNullOrEmpty(Model.VVSAppointmentId) && Model.VVSAppointmentId != "0");
            EditVVSButton.IsEnabled = false;
            new MakeVideoVisitAppointment(Model.PatientInformation.IEN,
                Model.Resource.Clinic.ClinicIen,
                Model.AppointmentData.StartTimeValue,
                Model.AppointmentData.Duration,
                Keys.MainWindow, existingAppointment, (string.IsNullOrEmpty(Model.VVSAppointmentId) || Model.VVSAppointmentId == "0") ? "" : Model.VVSAppointmentId, clinicName: Model.Resource.Clinic.ClinicName).ShowDialog();
            Close();
        }

        /// <summary>
        /// Restores the text when the user leaves the clinic box empty. Edit, new and
        /// block-and-move prefer Resource.ClinicName and fall back to the request's ClinName; view
        /// uses Resource.ClinicName only; any other command keeps the empty text. The case labels
        /// are exact-case matches, and the dropdown closes in every case.
        /// </summary>
        private void CmbServiceClinic_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(CmbServiceClinic.Text))
            {
                switch (Model.Command)
                {
                    case "Edit Appointment":
                    case "New Appointment":
                    case "Block and Move":
                        CmbServiceClinic.Text = string.IsNullOrEmpty(Model.Resource.ClinicName) ? Model.AppointmentRequest.ClinName : Model.Resource.ClinicName;
                        break;
                    case "View Appointment":
                        CmbServiceClinic.Text = Model.Resource.ClinicName;
                        break;
                }
            }
            CmbServiceClinic.IsDropDownOpen = false;
        }

        /// <summary>
        /// Runs for each search the combo reports. Text shorter than Keys.ClinStopSearchCharMin is
        /// ignored: with a minimum of 3, 'CA' returns without touching the list. Otherwise the
        /// items are replaced with EWL clinic results for EWL requests, or with general clinic
        /// results wrapped as NameValue items.
        /// </summary>
        private void ServiceClinicSearchChanged(string newSearchString)
        {
            if (string.IsNullOrEmpty(newSearchString)) return;
            if (newSearchString.Length < Keys.ClinStopSearchCharMin) return;

            CmbServiceClinic.Items.Clear();

            if (Model.AppointmentRequest?.AppointmentRequestType == "EWL")
            {
                var ewlResults = Model.DataAccessService.GetEwlClinics(newSearchString);
                foreach (var n in ewlResults)
                    CmbServiceClinic.Items.Add(n);
            }
            else
            {
                var results = Model.DataAccessService.SearchPtCSchClinics(newSearchString);
                foreach (var clinic in results)
                {
                    // CombinedName adds the abbreviation and a space only when ABBR differs from
                    // string.Empty. For example, ABBR 'CARD' with location 'CARDIOLOGY' gives
                    // 'CARD CARDIOLOGY', while an empty ABBR gives just 'CARDIOLOGY'.
                    var n = new NameValue
                    {
                        Value = clinic.ClinicIen,
                        Name = clinic.Name,
                        AlternateName = clinic.ABBR,
                        ClinicName = clinic.ClinicName,
                        CombinedName = (clinic.ABBR != string.Empty ? clinic.ABBR + " " : string.Empty) +
                                       clinic.UnAbbreviatedHospitalLocation
                    };

                    CmbServiceClinic.Items.Add(n);
                }
            }

            // Processes queued window messages through the WinForms loop before the item count and
            // selection are checked.
            System.Windows.Forms.Application.DoEvents();
            // A single match is selected, its Name goes into the text and the dropdown closes. Two
            // or more matches open the dropdown so the user can choose, and zero matches leave it
            // closed.
            if (CmbServiceClinic.Items.Count == 1)
            {
                CmbServiceClinic.SelectedItem = CmbServiceClinic.Items[0];
                CmbServiceClinic.Text = ((NameValue)CmbServiceClinic.Items[0]).Name != null
                    ? ((NameValue)CmbServiceClinic.Items[0]).Name
                    : ((NameValue)CmbServiceClinic.Items[0]).Name;
                CmbServiceClinic.IsDropDownOpen = false;
            }
            else
            {
                CmbServiceClinic.IsDropDownOpen = CmbServiceClinic.Items.Count > 1;
            }
        }

        /// <summary>
        /// Adapter between the combo's DoSearchProcess delegate and the search logic.
        /// </summary>
        private void CmbServiceClinic_DoSearchProcess(string searchText)
        {
            ServiceClinicSearchChanged(searchText);
        }

        /// <summary>
        /// Checks run in a fixed order, and each failing check returns with the dialog still open.
        /// The order is: holiday booking, a selected eligibility, a clinic for Block and Move, an
        /// appointment type where one is needed, conflicts, then overbooking. Only then does the
        /// model save, and the outcome is read from Model.ValidationMessage.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // A holiday is blocked only when IsHoliday returns a non-empty value and the clinic's
            // hospital location cannot book on holidays. A clinic that can book on holidays lets
            // the save go on.
            if (!string.IsNullOrEmpty(Model.DataAccessService.IsHoliday(Model.AppointmentData.StartDateValue)))
                if (!Model.DataAccessService.ClinicCanBookOnHoliday(Model.Resource.HOSPITAL_LOCATION_ID))
                {
                    var message = Model.AppointmentData.StartDateValue.ToShortDateString() + " is a holiday and is not allowed to be scheduled.";
                    Keys.WarnUser(this, message, "Holiday Booking");
                    return;
                }

            if (Model.SelectedPatientEligibility == null)
            {
                Keys.WarnUser(this, "You must select a 'Benefit/Eligibility' before making this appointment.", "Benefit/Eligibility");
                return;
            }

            // Block and Move needs a clinic in CmbServiceClinic, because a later step copies that
            // text into ResourceName.
            if (Model.AppointmentData.AppointmentCommand == "Block and Move" && string.IsNullOrEmpty(CmbServiceClinic.Text))
            {
                System.Windows.MessageBox.Show("Please provide a clinic, service or specialty clinic for the appointment request.");
                CmbServiceClinic.Focus();
                return;
            }

            // Picks a veteran determination code by comparing the formatted start date with the
            // names of up to the first three entries in VeteranDetCodesList.
            if (Model.IsVeteranRequest)
            {
                var apptDate = Model.AppointmentData.StartDateFormatted;
                var veteranDate1 = string.Empty;
                var veteranDate2 = string.Empty;
                var veteranDate3 = string.Empty;

                // Each name is read only when the list holds an entry at that position.
                if (Model.VeteranDetCodesList.Count > 0)
                {
                    veteranDate1 = Model.VeteranDetCodesList[0].Name;

                    if (Model.VeteranDetCodesList.Count > 1)
                    {
                        veteranDate2 = Model.VeteranDetCodesList[1].Name;

                        if (Model.VeteranDetCodesList.Count > 2)
                        {
                            veteranDate3 = Model.VeteranDetCodesList[2].Name;
                        }
                    }
                }

                // With entries named A, B and C and a formatted start date equal to B, the second
                // entry is chosen. A date matching none of the names goes to the fallback further
                // down.
                if (apptDate == veteranDate1)
                {
                    Model.SelectedVeteranDetCode = Model.VeteranDetCodesList[0];
                }
                else if (apptDate == veteranDate2)
                {
                    Model.SelectedVeteranDetCode = Model.VeteranDetCodesList[1];
                }
                else if (apptDate == veteranDate3)
                {
                    Model.SelectedVeteranDetCode = Model.VeteranDetCodesList[2];
                }
                else
                {
                    if (Model.VeteranDetCodesList.Count > 0)
                    {
                        // Falls back to the last entry of the list whenever the appointment date
                        // matches none of the first three names.
                        Model.SelectedVeteranDetCode = Model.VeteranDetCodesList[Model.VeteranDetCodesList.Count - 1]; // gets last one, which should be tooo far in the future
                    }
                }
            }

            // The combo's selected value, when there is one, overwrites the appointment type IEN
            // used by the next check and by the save.
            if (cmbAppointmentType.SelectedValue != null) Model.AppointmentData.AppointmentTypeIen = cmbAppointmentType.SelectedValue.ToString();

            // An appointment type is required only for commands other than edit, block-and-move
            // and view, and within those only for consult or PtCSch flows and for walk-ins.
            if (Model.AppointmentData.AppointmentCommand != "Edit Appointment" && Model.AppointmentData.AppointmentCommand != "Block and Move" && Model.AppointmentData.AppointmentCommand != "View Appointment")
            {
                if ((Model.IsConsultOrPtCSch || Model.AppointmentData.AppointmentCommand == "WalkIn Appointment") &&
                    string.IsNullOrEmpty(Model.AppointmentData.AppointmentTypeIen))
                {
                    Keys.WarnUser(this, "Please provide an appointment type.", "Appointment Type");
                    return;
                }
            }

            bool bDisplayConfirmPrompt;
            // A true result stops the save. The attempted start time and date are kept on
            // AppointmentData and the OK button is disabled through OKButtonIsEnabled.
            if (Model.DataAccessService.CheckConflictAppointment("Save Appointment", Model.AppointmentData.ResourceName,
                Model.AppointmentData.PatientId, Model.PatientInformation.Name,
                Model.AppointmentData.StartTime, Model.AppointmentData.EndTime,
                out bDisplayConfirmPrompt, Model.AppointmentData.AppointmentID))
            {
                Model.AppointmentData.LastSaveAttemptStartTime = Model.AppointmentData.StartTimeValue;
                Model.AppointmentData.LastSaveAttemptStartDate = Model.AppointmentData.StartDateValue;
                Model.AppointmentData.OKButtonIsEnabled = false;
                return;
            }

            // Overbooking is checked only when AppointmentData reports a change to StartTime or
            // Duration, and never for walk-ins.
            if ((Model.AppointmentData.ValueHasChanged("StartTime") ||
                 Model.AppointmentData.ValueHasChanged("Duration")) && Model.Command != "WalkIn Appointment")
            {
                // Cannot leaves the dialog open with nothing saved. Required lets the save
                // continue but marks the appointment so it is saved as an overbook.
                switch (Model.CheckOverbook())
                {
                    case Keys.OverbookingStatus.Cannot:
                        return;
                    case Keys.OverbookingStatus.NotRequired:
                        break;
                    case Keys.OverbookingStatus.Required:
                        Model.AppointmentData.IsOverbook = true;
                        break;
                }
            }

            // For Block and Move with a clinic chosen, the combo text becomes the new resource
            // name before saving. The existing video visit is read at this point, before the save,
            // so its prior values are still available.
            if (Model.AppointmentData.AppointmentCommand == "Block and Move" && CmbServiceClinic.SelectedItem != null)
            {
                Model.AppointmentData.ResourceName = CmbServiceClinic.Text;

                //If this is a VVS we have to store the values so we can email out the changes.
                if (!string.IsNullOrEmpty(Model.VVSAppointmentId) && Model.VVSAppointmentId != "0")
                {
                    oldVVS = Model.LoadExistingVideoVisit(Model.AppointmentData.PatientId, Model.VVSAppointmentId);
                }
            }

            // Runs the model's save for the current command. Its result is reported only through
            // Model.ValidationMessage, which is read next.
            Model.ExecuteNewAppointmentCommand(Model.AppointmentData.AppointmentCommand);

            if (Model.ValidationMessage.IsValid)
            {
                // After a valid save, owned windows titled 'Patient Consult Detail…' are closed,
                // but only when the main window owns more than one window.
                if (Keys.MainWindow.OwnedWindows.Count > 1)
                {
                    foreach (Window window in Keys.MainWindow.OwnedWindows)
                    {
                        if (window.Title.StartsWith("Patient Consult Detail"))
                        {
                            window.Close();
                        }
                    }
                }

                // if they make an appointment we need to ask if its a video appointment.
                if ((Model.AppointmentData.AppointmentCommand == "New Appointment" ||
                    Model.AppointmentData.AppointmentCommand == "WalkIn Appointment" || Model.AppointmentData.AppointmentCommand == "Block and Move") && Model.AppointmentData.AppointmentID != "0" && !string.IsNullOrEmpty(Model.AppointmentData.AppointmentID))
                {
                    // Resource is updated to the new clinic name before the telehealth check
                    // below, so that check looks at the clinic the appointment was moved to.
                    if (Model.AppointmentData.AppointmentCommand == "Block and Move")
                    {
                        Model.UpdateResource(Model.AppointmentData.ResourceName); //update resource wi/ new service/clinic name
                    }

                    // A missing Resource or Clinic counts as not telehealth, so no video visit is
                    // offered.
                    if (Model.Resource?.Clinic?.IsTelehealthClinic ?? false)
                    {
                        var createVvs = TELDANOMessageWindow.DisplayDialog(
                            TELDANOMessageWindowSeverityEnum.ErrorSeverity.Question,
                            "Create Video Visit Appointment", "Would you like to schedule a Video Visit for this appointment?", Window.GetWindow(this),
                            TELDANOMessageWindowDisplayEnum.TELDANOMessageType.YesNo);
                        if (createVvs)
                        {
                            MakeVideoVisitAppointment makeAppointment= new MakeVideoVisitAppointment();
                            try
                            {
                                // Combines the date part of StartDateValue with the time part of
                                // StartTimeValue. For example, a start date value whose time is
                                // midnight and a start time of 14:30:00 give that day at 14:30:00.
                                var appDate = new DateTime(Model.AppointmentData.StartDateValue.Year,
                                    Model.AppointmentData.StartDateValue.Month, Model.AppointmentData.StartDateValue.Day, Model.AppointmentData.StartTimeValue.Hour, Model.AppointmentData.StartTimeValue.Minute, Model.AppointmentData.StartTimeValue.Second);
                                makeAppointment = new MakeVideoVisitAppointment(Model.PatientInformation.IEN, Model.Resource.Clinic.ClinicIen, appDate, Model.AppointmentData.Duration, Keys.MainWindow, clinicName: Model.Resource.Clinic.ClinicName, oldVideoVisit: oldVVS);
                                makeAppointment.ShowDialog();
                            }
                            catch (Exception exception)
                            {
                                var rpcEx = exception as RPCException;
                                // A failure while building or showing the video visit dialog does
                                // not undo the saved appointment: the user is told, the partly
                                // built window is closed and the exception is logged.
                                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error, "Video Visit Error",
                                    "There was a problem making the Video Visit Appointment.  Please go to the VCM website to make this VVC appointment.", Keys.MainWindow);
                                makeAppointment.Close();
                                TraceLog.LogException(this.GetType().Name, "Make Video Visit Appointment", exception);
                            }
                        }
                    }

                    // Asked for every qualifying save with a real appointment ID, whether or not a
                    // video visit was offered. OK prints through PrintLetterCommand with that
                    // appointment ID.
                    var printLetter = TELDANOMessageWindow.DisplayDialog(
                        TELDANOMessageWindowSeverityEnum.ErrorSeverity.Information,
                        "Print Letter?", "Print the Patient Letter?", Window.GetWindow(this),
                        TELDANOMessageWindowDisplayEnum.TELDANOMessageType.OKCancel);
                    if (printLetter) Model.PrintLetterCommand.Execute(Model.AppointmentData.AppointmentID);
                }

                // The host window closes before any events below are published. Close also clears
                // Keys.IsAddAppointmentOrLeftClickOnScheduler.
                Close();

                // Only requests that carry a consult IEN above zero publish the removal, and the
                // Keys flag is set before the IEN is published as text on RemoveRequestEvent.
                if (Model.AppointmentRequest != null && Model.AppointmentRequest.ConsultationRequestIen > 0)
                {
                    //give a little more time to let other applications to let go of the data
                    Thread.Sleep(500);
                    Keys.RemoveConsultRequest = true; // to keep from prompting again.
                    Model.EventAggregator.GetEvent<RemoveRequestEvent>()
                        .Publish(Model.AppointmentRequest.ConsultationRequestIen.ToString());
                }

                // Walk-ins, and consult or PtCSch saves with an appointment type outside View,
                // store the scheduled appointment, close the patient appointment schedules and
                // refresh the grid for the selected patient. PtCSch requests also request the
                // initial check-in dialog. DialogResult is not set in this branch.
                if ((Model.AppointmentData != null &&
                     Model.AppointmentData.AppointmentCommand == "WalkIn Appointment") ||
                    (Model.IsConsultOrPtCSch && Model.AppointmentData != null &&
                     !string.IsNullOrEmpty(Model.AppointmentData.AppointmentTypeIen) &&
                     Model.AppointmentData.AppointmentCommand != "View Appointment"))
                {
                    Model.AppointmentData.Appointment = Model.SchdAppointment;
                    Model.EventAggregator.GetEvent<CloseSchedulesEvent>().Publish(@"PatientApptView");
                    Model.EventAggregator.GetEvent<RefreshRMGridEvent>().Publish(Keys.SelectedPatient);

                    if (Model?.AppointmentRequest?.AppointmentRequestType == "PtCSch")
                    {
                        Model.EventAggregator.GetEvent<LaunchInitialCheckInDialogEvent>().Publish(string.Empty);
                    }
                }
                else //this is needed because WalkIn call does not properly set the pt selected screens
                {
                    if (Model.AppointmentData.AppointmentCommand == "New Appointment" || Model.AppointmentData.AppointmentCommand == "WalkIn Appointment" || Model.AppointmentData.AppointmentCommand == "Block and Move")
                    {
                        Model.AppointmentData.Appointment = Model.SchdAppointment;
                        Model.AppointmentData.SelectedVeteranDetCode = Model.SelectedVeteranDetCode;

                        // The removal prompt gets 'type|IEN', using RequestManagmentIen for EWL
                        // and ApptRequestIen for types accepted by IsApptOrVet; other types get no
                        // prompt. For example, an EWL request with management IEN 42 sends
                        // 'EWL|42'.
                        if ((string.IsNullOrEmpty(RemoveRequestCommand) || RemoveRequestCommand == "REMOVE") && Model.AppointmentRequest != null && Model.AppointmentData.AppointmentCommand != "WalkIn Appointment")
                        {
                            if (Model.AppointmentRequest.AppointmentRequestType == "EWL")
                                Model.PromptToRemoveRequest(Model.AppointmentRequest == null ? "" : Model.AppointmentRequest.AppointmentRequestType + "|" + Model.AppointmentRequest.RequestManagmentIen);
                            else if (Model.AppointmentRequest.AppointmentRequestType.IsApptOrVet())
                                Model.PromptToRemoveRequest(Model.AppointmentRequest == null ? "" : Model.AppointmentRequest.AppointmentRequestType + "|" + Model.AppointmentRequest.ApptRequestIen);
                        }

                        Model.EventAggregator.GetEvent<CloseSchedulesEvent>().Publish(@"PatientApptView");
                    }

                    // Signals success to the caller. It is set after Close has already run.
                    DialogResult = true;
                }
            }
            else
            {
                // 'OVERBOOK FAILED' closes the dialog with DialogResult false. Any other invalid
                // result is shown with the model's title and text, and the dialog stays open for
                // correction.
                if (Model.ValidationMessage.Message == "OVERBOOK FAILED")
                {
                    DialogResult = false;
                    Close();
                }
                else
                    TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error,
                        Model.ValidationMessage.Title, Model.ValidationMessage.Message);
            }
        }

        /// <summary>
        /// Takes the value through ToUniversalTime, so a Local or Unspecified value is treated as
        /// local time. It then converts into the 'GMT Standard Time' zone, which applies that
        /// zone's daylight saving, so in summer the result is one hour ahead of UTC.
        /// </summary>
        private DateTime _CovertToGmtDate(DateTime sourceDate)
        {
            var srcTime = DateTime.SpecifyKind(sourceDate.ToUniversalTime(), DateTimeKind.Utc);
            var est = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
            var estTime = TimeZoneInfo.ConvertTimeFromUtc(srcTime, est);
            return estTime;
        }

        private void LaunchVVCBrowser(string url)
        {
            // Gets the default app
            System.Diagnostics.Process.Start(
            new System.Diagnostics.ProcessStartInfo(url));
        }
        
        /// <summary>
        /// Fills the report combo only once: a later call finds items already there and does
        /// nothing. 'Patient Letter' is offered only when m_dStartTime is today or later, and index
        /// 0 is selected.
        /// </summary>
        private void LoadReportSelection()
        {
            if (ReportCombo.Items.Count == 0)
            {
                if (m_dStartTime >= DateTime.Today)
                {
                    ReportCombo.Items.Add("Patient Letter");
                }

                ReportCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebinds the appointment grid, the same grid that FocusFirstRowInConflicts walks, so it
        /// re-reads its data.
        /// </summary>
        public void Refresh()
        {
            AppointmentsPatientApptGrid.Rebind();
        }

        /// <summary>
        /// Closes the window found by Window.GetWindow. When the control is not hosted in a window,
        /// only the Keys flag is cleared and pending messages are processed.
        /// </summary>
        public new void Close()
        {
            Keys.IsAddAppointmentOrLeftClickOnScheduler = false;
            var window = Window.GetWindow(this);
            window?.Close();
            System.Windows.Forms.Application.DoEvents();
        }
        
        /// <summary>
        /// Asks through Keys.ConfirmUser with this control as owner, and keeps the answer in
        /// _bDialogResult as well as returning it.
        /// </summary>
        public bool ConfirmUser(string message, string caption)
        {
            _bDialogResult = Keys.ConfirmUser(this, message, caption);
            return _bDialogResult;
        }

        public void AlertUser(string message, string caption)
        {
            Keys.AlertUser(this, message, caption);
        }

        /// <summary>
        /// Exposes the XAML report combo so callers can read or change the report choice.
        /// </summary>
        public RadComboBox ReportComboBox => ReportCombo;

        /// <summary>
        /// Sets up the dialog by command. View, edit and block-and-move hide the service-related
        /// and appointment-type controls, set up the video visit button and build a locked
        /// eligibility list. Every other command loads the patient's eligibilities, sets a default
        /// appointment type and publishes the patient's disabilities. Both paths then move focus,
        /// set _isLoaded, warn about ineligible primary codes and name the patient panel for screen
        /// readers.
        /// </summary>
        private void GroupView_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
            System.Windows.Forms.Application.DoEvents();
            var window = Window.GetWindow(this);

            // Command is upper-cased here, so these tests ignore case, unlike the exact-case
            // comparisons in OKButton_Click.
            if (Model.Command.ToUpper() == "VIEW APPOINTMENT" || Model.Command.ToUpper() == "EDIT APPOINTMENT" || Model.Command.ToUpper() == "BLOCK AND MOVE")
            {
                ChkSvcRelated.Visibility = Visibility.Collapsed;
                TxtAppointmentTypes.Visibility = Visibility.Collapsed;
                cmbAppointmentType.Visibility = Visibility.Collapsed;

                //Only display the VVC Button for VVC's
                if (Model.Resource?.Clinic?.IsTelehealthClinic ?? Model.Command.ToUpper()== "BLOCK AND MOVE")
                {
                    // When Resource or Clinic is missing, the ?? above shows this button for Block
                    // and Move and hides it for view and edit. It is visible for edit, or whenever
                    // VVSAppointmentId is neither empty nor "0"; otherwise it is Hidden rather
                    // than Collapsed. Its caption is View for view, Edit when an ID exists, and
                    // Create otherwise.
                    EditVVSButton.Visibility = Model.Command.ToUpper() == "EDIT APPOINTMENT" || (!string.IsNullOrEmpty(Model.VVSAppointmentId) && Model.VVSAppointmentId != "0") ? Visibility.Visible : Visibility.Hidden;
                    EditVVSButton.Content =
                        (Model.Command.ToUpper() == "VIEW APPOINTMENT" ? "View Video Visit" : (!string.IsNullOrEmpty(Model.VVSAppointmentId) && Model.VVSAppointmentId != "0") ? "Edit Video Visit" : "Create Video Visit");
                }
                else
                {
                    EditVVSButton.Visibility = Visibility.Collapsed;
                }

                // Eligibility comes, in order, from the scheduled appointment's ELIGIBILITY, then
                // from the appointment fetched by AppointmentID, and only if neither has one from
                // the patient's full list. The first two sources give a one-entry list with an
                // empty EligibilityIen and the stored name in both name fields.
                if (Model.SchdAppointment?.ELIGIBILITY == null)
                {
                    var appt = Model.DataAccessService.GetAppointmentByAppointmentID(Model.AppointmentData.AppointmentID);
                    if(appt?.ELIGIBILITY != null)
                    {
                        Model.PatientEligibilitiesList = new List<Eligibility>
                        {
                            new Eligibility
                                {
                                    EligibilityIen = string.Empty,
                                    NationalEligibilityName =appt?.ELIGIBILITY ,
                                    Name = appt?.ELIGIBILITY
                                }
                        };
                    }
                    else
                    {
                        var patientIen = Model?.AppointmentData?.PatientId;
                        // Falls back from the appointment's PatientId to the patient information
                        // IEN. With neither, the eligibility list is left as it was.
                        if (string.IsNullOrEmpty(patientIen)) patientIen = Model.PatientInformation.IEN;
                        if (!string.IsNullOrEmpty(patientIen))
                        {
                            Model.PatientEligibilitiesList =
                                EligibilityFactory.CreateEligiblityList(Model.DataAccessService.GetPatientEligibilities(patientIen));
                        }
                    }
                }
                else
                {
                    Model.PatientEligibilitiesList = new List<Eligibility>
                        {
                            new Eligibility
                                {
                                    EligibilityIen = string.Empty,
                                    NationalEligibilityName = Model.SchdAppointment.ELIGIBILITY,
                                    Name = Model.SchdAppointment.ELIGIBILITY
                                }
                        };
                }

                // A missing Resource only warns and keeps the dialog open. An empty eligibility
                // list is checked only when Resource exists; it informs the user and closes the
                // host window.
                if (Model.Resource == null)
                {
                    var message =
                        "This appointment was scheduled without an active clinic. Clinic name may not appear. To update clinic, edit appointment in VistA.";
                    TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Warning,
                        "No Clinic/Service Assigned",
                        message, Keys.MainWindow);
                }
                else if (Model.PatientEligibilitiesList == null || Model.PatientEligibilitiesList.Count < 1)
                {
                    var message = "This appointment was scheduled without an eligibility.  Please cancel and reschedule this appointment with the correct eligibility.";
                    TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Information,
                        "No Eligibility Assigned", message,
                        Keys.MainWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.OK);
                    Close();
                }

                // An empty or missing list leaves no eligibility selected.
                Model.SelectedPatientEligibility = Model.PatientEligibilitiesList?.FirstOrDefault();
                // The eligibility of an existing appointment is fixed, so selection is turned off.
                Model.EligibilitySelectionEnabled = false;
            }
            else
            {
                // Uses the request's patient when it has a non-blank IEN, and Keys.SelectedPatient
                // otherwise.
                if (Model.AppointmentRequest?.Patient == null || string.IsNullOrWhiteSpace(Model.AppointmentRequest.Patient.IEN))
                {
                    Model.PatientEligibilitiesList =
                        EligibilityFactory.CreateEligiblityList(Model.DataAccessService.GetPatientEligibilities(Keys.SelectedPatient.IEN));
                }
                else
                {
                    Model.PatientEligibilitiesList =
                        EligibilityFactory.CreateEligiblityList(Model.DataAccessService.GetPatientEligibilities(Model.AppointmentRequest.Patient.IEN));
                }

                // Runs before _isLoaded is set, so the request's own appointment type can still be
                // chosen.
                SetAppointmentType();
                EditVVSButton.Visibility = Visibility.Collapsed;

                //only publish if apptrequest type != request
                if (Model.AppointmentRequest != null && Model.AppointmentRequest.AppointmentRequestType == "APPT")
                {
                    // APPT requests publish the disabilities only when WaitTime is above zero. Any
                    // other request, or no request, always publishes, with the request's patient
                    // or else the selected patient. GroupView_Unloaded uses the same condition
                    // when it publishes null.
                    if (Model.AppointmentRequest.WaitTime > 0)
                        Model.EventAggregator.GetEvent<PatientDisabilitiesEvent>().Publish(new PatientDisabilitiesArgs(window, Model.AppointmentRequest.Patient ?? Keys.SelectedPatient, false));
                }
                else
                    Model.EventAggregator.GetEvent<PatientDisabilitiesEvent>().Publish(new PatientDisabilitiesArgs(window, Model.AppointmentRequest?.Patient ?? Keys.SelectedPatient, false));
            }

            // Focus moves to the window, then to the service-related box, and at the end of this
            // method to the patient panel, which is where the keyboard ends up.
            window?.BringIntoView();
            window?.Focus();
            ChkSvcRelated.Focus();
            Keyboard.Focus(ChkSvcRelated);

            // Set here so that later SetAppointmentType calls skip the request's own appointment
            // type.
            _isLoaded = true;

            // Makes a data call and may show a modal warning while the dialog is already on
            // screen.
            PrimaryDisability();

            //set Group View own automation properties
            PatientApptsDocking.SetValue(AutomationProperties.NameProperty,
                "Patient Information: Name " +
                Model.PatientInformation.Name +
                " DOB " +
                Model.PatientInformation.DOB +
                " SSN " +
                Model.PatientInformation.SSN +
                " SVC Connected " +
                (Model.PatientInformation.ServiceConnection +
                 $" SC Percent {Model.PatientInformation.ServiceConnectionPercentage}" +
                 $" GAF {Model.PatientInformation.GAF}"));
            Keyboard.Focus(PatientApptsDocking);
        }

        /// <summary>
        /// Warns only when the primary name is exactly 'HUMANITARIAN EMERGENCY' or 'INELIGIBLE';
        /// any other name, including a differently cased one, passes silently. The warning does not
        /// stop scheduling.
        /// </summary>
        private void PrimaryDisability()
        {
            var disabilityModel = Model.DataAccessService.GetPatientDisabilities(Model.PatientInformation.IEN);
            switch (disabilityModel.PrimaryName)
            {
                case "HUMANITARIAN EMERGENCY":
                case "INELIGIBLE":
                    var message = "Patient's Primary Eligibility Code: " + disabilityModel.PrimaryName +
                                  "\nPatient is not eligible for care except under special circumstances.";
                    TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Warning,
                        "Not Eligible For Care",
                        message, Keys.MainWindow, TELDANOMessageWindowDisplayEnum.TELDANOMessageType.OK);
                    break;
            }
        }

        /// <summary>
        /// Publishes null under the same condition GroupView_Loaded used for its publish, so a
        /// publish at load is paired with a null at unload.
        /// </summary>
        private void GroupView_Unloaded(object sender, RoutedEventArgs e)
        {
            //create event to cleanup
            //publish only if appttype comes from apptrequest with the value
            if (Model.AppointmentRequest != null && Model.AppointmentRequest.AppointmentRequestType == "APPT")
            {
                if (Model.AppointmentRequest.WaitTime > 0)
                    Model.EventAggregator.GetEvent<PatientDisabilitiesEvent>().Publish(null);
            }
            else
                Model.EventAggregator.GetEvent<PatientDisabilitiesEvent>().Publish(null);
        }

        /// <summary>
        /// Chooses the text for the appointment type combo. Without a request on the model it
        /// adopts Keys.SelectedAppointmentRequest, or warns and stops when there is none.
        /// </summary>
        public void SetAppointmentType()
        {
            var appointmentType = "";

            if (Model.AppointmentRequest == null)
            {
                if (Keys.SelectedAppointmentRequest == null)
                {
                    Keys.WarnUser(this, "Please select an appointment request", "Appointment Booking");
                    return;
                }
                Model.AppointmentRequest = Keys.SelectedAppointmentRequest;
            }

            // The request's type is taken only before loading ends and only for non-PtCSch
            // requests, and only when it matches an AppointmentTypes name. If there is no match,
            // the type stays empty, and the clinic default below is not tried because this branch
            // was already taken.
            if (Model.AppointmentRequest.AppointmentType != null && !_isLoaded && Model.AppointmentRequest.PtCSchRequestIen == 0)
            {
                if (Model.AppointmentTypes.FirstOrDefault(t => t.Name == Model.AppointmentRequest.AppointmentType) != null)
                    appointmentType = Model.AppointmentRequest.AppointmentType;
            }
            else if (!string.IsNullOrWhiteSpace(Model.Resource?.HOSPITAL_LOCATION_ID))
            {
                var appType = Model.DataAccessService.GetDefaultClinicAppointmentType(Model.Resource.HOSPITAL_LOCATION_ID);

                if (appType != null)
                {
                    appointmentType = appType.Name;
                }
            }
            else if (Model.AppointmentData.AppointmentCommand == "WalkIn Appointment")
            {
                appointmentType = "REGULAR";
            }

            // Service-connection data comes from the request's patient when it has a
            // ServiceConnection value, and from Keys.SelectedPatient otherwise. With the box
            // checked and 'YES', 'SERVICE CONNECTED' is chosen when that type exists and either
            // the percent is 50 or more or the current type is empty or 'REGULAR'. For example,
            // 30% with 'REGULAR' switches, but 30% with another clinic default keeps it.
            if (Model.AppointmentRequest.Patient != null && !string.IsNullOrWhiteSpace(Model.AppointmentRequest.Patient.ServiceConnection))
            {
                if (ChkSvcRelated.IsChecked == true && Model.AppointmentRequest.Patient.ServiceConnection == "YES")
                {
                    if (Model.AppointmentRequest.Patient.ServiceConnectionPercent >= 50 &&
                        Model.AppointmentTypes.Any(at => at.Name == "SERVICE CONNECTED"))
                        appointmentType = "SERVICE CONNECTED";

                    if ((string.IsNullOrEmpty(appointmentType) || appointmentType == "REGULAR") &&
                        Model.AppointmentTypes.Any(at => at.Name == "SERVICE CONNECTED"))
                        appointmentType = "SERVICE CONNECTED";
                }
            }
            else
            {
                if (ChkSvcRelated.IsChecked == true && Keys.SelectedPatient.ServiceConnection == "YES")
                {
                    if (Keys.SelectedPatient.ServiceConnectionPercent >= 50 &&
                        Model.AppointmentTypes.Any(at => at.Name == "SERVICE CONNECTED"))
                        appointmentType = "SERVICE CONNECTED";

                    if ((string.IsNullOrEmpty(appointmentType) || appointmentType == "REGULAR") &&
                        Model.AppointmentTypes.Any(at => at.Name == "SERVICE CONNECTED"))
                        appointmentType = "SERVICE CONNECTED";
                }
            }

            // Sets the combo text rather than its selection; an empty result clears the text.
            cmbAppointmentType.Text = appointmentType;
        }

        /// <summary>
        /// Alt+O, Alt+E, Alt+C and Alt+S focus OK, the video visit button, Cancel and the
        /// service-related box. Modifiers must equal Alt exactly, so Ctrl+Alt or Shift+Alt
        /// combinations are ignored.
        /// </summary>
        private void HotKeyHandler(Key k)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                switch (k)
                {
                    case Key.O:
                        Keyboard.Focus(OKButton);
                        break;
                    case Key.E:
                        Keyboard.Focus(EditVVSButton);
                        break;
                    case Key.C:
                        Keyboard.Focus(CancelButton);
                        break;
                    case Key.S:
                        Keyboard.Focus(ChkSvcRelated);
                        break;
                }
            }
        }

        /// <summary>
        /// Selects the first grid row, scrolls to it and focuses the grid. An empty grid is left
        /// alone.
        /// </summary>
        private void FocusFirstRowInConflicts()
        {
            if (AppointmentsPatientApptGrid.HasItems)
            {
                AppointmentsPatientApptGrid.SelectedItem = AppointmentsPatientApptGrid.Items[0];
                AppointmentsPatientApptGrid.ScrollIntoView(AppointmentsPatientApptGrid.SelectedItem);
                AppointmentsPatientApptGrid.Focus();
            }
        }

        /// <summary>
        /// A plain Tab from the notes box jumps to the first grid row when the grid has items, or
        /// straight to OK when it is empty. Shift+Tab and other modified Tabs keep normal
        /// navigation.
        /// </summary>
        private void NotesTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.None && e.Key == Key.Tab)
            {
                if (AppointmentsPatientApptGrid.HasItems)
                {
                    e.Handled = true;
                    FocusFirstRowInConflicts();
                }
                else
                {
                    e.Handled = true;
                    Keyboard.Focus(OKButton);
                }
            }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Alt combinations arrive as Key.System with the real key in SystemKey, so it is
            // unwrapped before the hot-key lookup.
            var k = e.Key == Key.System ? e.SystemKey : e.Key;
            HotKeyHandler(k);
        }
        
        /// <summary>
        /// Picks the request IEN by kind, checked in the order appointment, consult, PtCSch. With
        /// no request, or none of these kinds, the result is empty. Consult and PtCSch IENs are
        /// numbers turned into text, so 1234 becomes '1234'.
        /// </summary>
        private string GetMissionActApptIen()
        {
            var apptIen = string.Empty;
            if (Model?.AppointmentRequest?.IsAppt == true)
            {
                apptIen = Model?.AppointmentRequest?.ApptRequestIen;
            }
            else if (Model?.AppointmentRequest?.IsConsult == true)
            {
                apptIen = Model?.AppointmentRequest?.ConsultationRequestIen.ToString();
            }
            else if (Model?.AppointmentRequest?.IsPtCSch == true)
            {
                apptIen = Model?.AppointmentRequest?.PtCSchRequestIen.ToString();
            }

            return apptIen;
        }

        private void StartTimeTimePicker_ParseDateTimeValue(object sender, ParseDateTimeEventArgs args)
        {
            // Passes parsing of typed time text to the shared DateTimePicker helper.
            DateTimePicker.ParseTimeString(sender as RadDateTimePicker, args);
        }

        private void StartTimeTimePicker_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Passes the leave-focus handling of the time picker to the shared DateTimePicker
            // helper.
            DateTimePicker.TimePicker_PreviewLostKeyboardFocus(sender as RadDateTimePicker, e);
        }

        /// <summary>
        /// Receives property changes from the model or its AppointmentData. A change to the whole
        /// AppointmentData, to the start date, or to a non-null SelectedResourceItem re-runs the
        /// Mission Act check. A whole-AppointmentData change or a start time change also checks the
        /// clinic start hour.
        /// </summary>
        public void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((sender is GroupPresentationModel && e.PropertyName == nameof(GroupPresentationModel.AppointmentData)) ||
                (sender is AppointmentData && e.PropertyName == nameof(AppointmentData.StartDateValue)))
            {
                DetermineMissionActEligibility();
            }

            if (sender is GroupPresentationModel && e.PropertyName == nameof(GroupPresentationModel.SelectedResourceItem) && Model.SelectedResourceItem != null)
            {
                DetermineMissionActEligibility();
            }

            if ((sender is GroupPresentationModel && e.PropertyName == nameof(GroupPresentationModel.AppointmentData)) ||
                (sender is AppointmentData && e.PropertyName == nameof(AppointmentData.StartTimeValue)))
            {
                if (Model?.Resource?.Clinic != null &&
                    !string.IsNullOrEmpty(Model.Resource.Clinic.HOUR_DISPLAY_BEGIN) &&
                    Model.Resource.Clinic.HOUR_DISPLAY_BEGIN.IsNumeric())
                {
                    // HOUR_DISPLAY_BEGIN is taken as whole hours: '8' gives 08:00, so a 07:45
                    // start is rejected and 08:00 is accepted.
                    var validTime = TimeSpan.FromHours(Convert.ToInt32(Model.Resource.Clinic.HOUR_DISPLAY_BEGIN));
                    if (Model.AppointmentData.StartTimeValue.TimeOfDay >= validTime)
                    {
                        // valid dates
                    }
                    else
                    {
                        TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error,
                            "Invalid Start Time",
                            "Invalid Start Time selection, please select a time after the clinic start time.");
                        // The rejected time is replaced with PreviousStartTimeValue. Focus returns
                        // to the picker at idle priority, after pending dispatcher work such as
                        // the error dialog's closing has run.
                        Model.AppointmentData.StartTimeValue = Model.AppointmentData.PreviousStartTimeValue;
                        Dispatcher.BeginInvoke(new Action(() => { this.StartTimeTimePicker.Focus(); }), DispatcherPriority.ApplicationIdle);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the current clinic's IEN, except for Block and Move with a resource item chosen,
        /// where that item's Value is used.
        /// </summary>
        private string DetermineMissionActClinicIen()
        {
            string missionActClinicIen = Model?.Resource?.Clinic?.ClinicIen;

            if (Model?.Command == "Block and Move" && Model.SelectedResourceItem?.Value != null)
            {
                missionActClinicIen = Model.SelectedResourceItem?.Value;
            }

            return missionActClinicIen;
        }

        /// <summary>
        /// Runs only for new appointments and Block and Move. PtCSch requests being moved use the
        /// DetermineMissionActEligibility command; every other case sends the request IEN and type
        /// with GetAppointmentRequestMissionActEligibility. The response goes to MissionActHelpers
        /// with this dispatcher, and any exception is logged and shown at idle priority instead of
        /// propagating.
        /// </summary>
        private void DetermineMissionActEligibility()
        {
            if (Model.Command == "New Appointment" || Model.Command == "Block and Move")
            {
                try
                {
                    IServiceResponse serviceResponse;
                    if (Model?.AppointmentRequest?.AppointmentRequestType?.ToUpper() == "PTCSCH" && Model.Command == "Block and Move")
                    {
                        // The custom yyyy-MM-dd pattern gives a four-digit year with two-digit
                        // month and day, so the 5th of March becomes the year followed by -03-05.
                        // A missing DateEntered gives a null EnteredDate.
                        var requestData = new DetermineMissionActEligibilityRequestData()
                        {
                            Pid = Model?.PidDatetime.ToString("yyyy-MM-dd"),
                            AppointmentDate = Model?.AppointmentData?.StartDateValue.ToString("yyyy-MM-dd"),
                            ClinicIen = DetermineMissionActClinicIen(),
                            EnteredDate = Model?.AppointmentRequest?.DateEntered?.ToString("yyyy-MM-dd")
                        };
                        serviceResponse = new ServiceRequestHandler().ProcessRequest(new ServiceRequest(ServiceRequestCommand.DetermineMissionActEligibility.ToString(), requestData));
                    }
                    else
                    {
                        var requestData = new GetAppointmentRequestMissionActEligibilityRequestData()
                        {
                            AppointmentRequestIen = GetMissionActApptIen(),
                            Pid = Model?.PidDatetime.ToString("yyyy-MM-dd"),
                            AppointmentType = Model?.AppointmentRequest?.AppointmentRequestType,
                            AppointmentDate = Model?.AppointmentData?.StartDateValue.ToString("yyyy-MM-dd"),
                            ClinicIen = DetermineMissionActClinicIen()
                        };
                        serviceResponse = new ServiceRequestHandler().ProcessRequest(new ServiceRequest(ServiceRequestCommand.GetAppointmentRequestMissionActEligibility.ToString(), requestData));
                    }

                    MissionActHelpers.HandleMissionActResponse(serviceResponse, Dispatcher);
                }
                catch (Exception ex)
                {
                    TraceLog.LogException("GroupView", "DetermineMissionActEligibility", ex);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error,
                            "Get Mission Act Eligibility Error", ex.Message);
                    }), DispatcherPriority.ApplicationIdle);
                }
            }
        }

        private void StartTimeTimePicker_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+F opens the time picker's dropdown. The sender is cast to RadTimePicker, so
            // this handler expects to be attached to one.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                var k = e.Key == Key.System ? e.SystemKey : e.Key;
                switch (k)
                {
                    case Key.F:

                        // set focus to the time dropdown list
                        ((RadTimePicker) sender).IsDropDownOpen = true;

                        break;
                }
            }
        }

        /// <summary>
        /// Explicit IGroupView implementation forwarding to the control's own DataContext, so
        /// setting it through the interface also changes Model.
        /// </summary>
        object IGroupView.DataContext
        {
            get => DataContext;
            set => DataContext = value;
        }
    }
}
