/*
 * Opens the Find Appointment dialog for the request currently selected in Keys and shows the MRTC
 * cancel confirmation. It also builds the booking-grid rows for an MRTC parent request. ShowDialog
 * resolves the request's clinic, stops for prohibited clinics, loads the patient's special-needs
 * preferences and copies them into the view model's day and time checkboxes. It then launches the
 * window. LoadMRTCChildRequests first creates rows from preferred dates, then attaches child
 * requests by matching desired date, then attaches existing appointments by request IEN, using
 * CreateBookingRecord to number rows from 1.
 */
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.FindAppt.FindAppt;
using System.Data;
using ClinSchd.Modules.FindAppt.CancelMRTC;
using BELBERIA.Presentation.Infrastructure.Views;
using static BELBERIA.Presentation.Infrastructure.Resources.TELDANOMessageWindowDisplayEnum;
using static BELBERIA.Presentation.Infrastructure.Resources.TELDANOMessageWindowSeverityEnum;

namespace ClinSchd.Modules.FindAppt.Services
{
    public class FindApptService : IFindApptService
    {
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Captured from the selected request before the dialog opens and handed to the view, so
        /// the request's date can be put back afterwards.
        /// </summary>
        public DateTime? OriginalDesiredDate { get; set; } = null;

        public void ShowDialog<FindApptPresentationModel>(IFindApptView view, IEventAggregator eventAggrator, FindApptPresentationModel viewModel, Action onDialogClose)
        {
            _eventAggregator = eventAggrator;

            view.DataContext = viewModel;

            if (onDialogClose != null)
            {
                // The callback runs on every Closed event of the view, after the DataContext has
                // been set.
                view.Closed += (sender, e) => onDialogClose();
            }

			try
            {
				var fApptView = view;

                // Without a selected request an error dialog is shown and nothing is launched.
                if (Keys.SelectedAppointmentRequest == null)
                {
					TELDANOMessageWindow.DisplayDialog(ErrorSeverity.Error, "MRTC Appointment Error",
						"Please select a request from the Appointment Request Queue.", null);
					return;
				}

                var selReq = Keys.SelectedAppointmentRequest;

				OriginalDesiredDate = selReq.DesiredApptDate;

                if (selReq.Clinic == null)
                {
                    // Looks up the clinic by IEN and name and keeps the first match. If the lookup
                    // returns nothing, Clinic stays null and the prohibited-clinic check below is
                    // skipped.
                    var clinics = view.Model.DataAccessService.GetPtCSchClinics((string)selReq.ClinicIen, (string)selReq.ClinName);

                    if(clinics.Count > 0)
                        selReq.Clinic = clinics[0];
                }

                // A prohibited clinic ends the method without launching the dialog.
                if (selReq.Clinic != null)
                    if (view.Model.DataAccessService.IsProhibitedClinic(selReq.Clinic.ClinicName, selReq.Clinic.HospitalLocationId, true))
                        return;

                selReq.Patient.SpecialNeedsPreferences = new SpecialNeedsPreferences();

                DataTable dt = view.Model.DataAccessService
                    .GetPatientSpecialNeedsPreferences(selReq.Patient.IEN);

                selReq.Patient.SpecialNeedsPreferences = new SpecialNeedsPreferences();

                foreach (DataRow row in dt.Rows)
                {
                    // The check is on the table's columns rather than the row, so when RETURNCODE
                    // is present every row is skipped and the preferences keep their defaults.
                    if (dt.Columns.Contains("RETURNCODE"))
                    {
                        // if errors occur
                        continue;
                    }
                    else
                    {
                        // populate logging fields in SpecialNeedsPreferences model
                        selReq.Patient.SpecialNeedsPreferences.Remarks = row["REMARKS"].ToString();
                        // Each row overwrites these logging fields, so after several rows the last
                        // row's values remain.
                        selReq.Patient.SpecialNeedsPreferences.DateAdded = row["DATE_ADDED"].ToString();
                        selReq.Patient.SpecialNeedsPreferences.AddedByUserIen = row["ADDED_BY_USER_IEN"].ToString();
                        selReq.Patient.SpecialNeedsPreferences.AddedByUserName = row["ADDED_BY_USER_NAME"].ToString();
                        selReq.Patient.SpecialNeedsPreferences.DateInactivated = row["DATE_INACTIVATED"].ToString();
                        selReq.Patient.SpecialNeedsPreferences.InactivatedByUserIen = row["INACTIVATED_BY_USER_IEN"].ToString();
                        selReq.Patient.SpecialNeedsPreferences.InactivatedByUserName = row["INACTIVATED_BY_USER_NAME"].ToString();

                        // The raw text is always appended to Preferences, including texts that
                        // match no case below.
                        selReq.Patient.Preferences.Add(row["PREF_TEXT"].ToString());
                        string pr = row["PREF_TEXT"].ToString();
                        // Matching is exact and case-sensitive; for example, "Morning" sets no
                        // flag and only reaches the Preferences list.
                        switch (pr)
                        {
                            case "ON STRETCHER":
                                selReq.Patient.SpecialNeedsPreferences.OnStretcher = true;
                                break;
                            case "NEEDS ESCORT":
                                selReq.Patient.SpecialNeedsPreferences.NeedsEscort = true;
                                break;
                            case "GENDER SPECIFIC PROVIDER":
                                selReq.Patient.SpecialNeedsPreferences.GenderSpecificProvider = true;
                                break;
                            case "HEARING IMPAIRED":
                                selReq.Patient.SpecialNeedsPreferences.HearingImpaired = true;
                                break;
                            case "SPECIAL MODE OF TRANSPORTATION":
                                selReq.Patient.SpecialNeedsPreferences.SpecialModeOfTransportation = true;
                                break;
                            case "LANGUAGE PREFERENCE":
                                selReq.Patient.SpecialNeedsPreferences.LanguagePreference = true;
                                break;
                            case "MORNING":
                                selReq.Patient.SpecialNeedsPreferences.Am = true;
                                break;
                            case "AFTERNOON":
                                selReq.Patient.SpecialNeedsPreferences.Pm = true;
                                break;
                            case "MONDAY":
                                selReq.Patient.SpecialNeedsPreferences.Monday = true;
                                break;
                            case "TUESDAY":
                                selReq.Patient.SpecialNeedsPreferences.Tuesday = true;
                                break;
                            case "WEDNESDAY":
                                selReq.Patient.SpecialNeedsPreferences.Wednesday = true;
                                break;
                            case "THURSDAY":
                                selReq.Patient.SpecialNeedsPreferences.Thursday = true;
                                break;
                            case "FRIDAY":
                                selReq.Patient.SpecialNeedsPreferences.Friday = true;
                                break;
                            case "SATURDAY":
                                selReq.Patient.SpecialNeedsPreferences.Saturday = true;
                                break;
                            default: break;
                        }
                    }
                }

                fApptView.Model.IsAMChecked = selReq.Patient.SpecialNeedsPreferences.Am;
                fApptView.Model.IsPMChecked = selReq.Patient.SpecialNeedsPreferences.Pm;
                // Both is checked only when both MORNING and AFTERNOON rows were present.
                fApptView.Model.IsBothChecked = (selReq.Patient.SpecialNeedsPreferences.Am && selReq.Patient.SpecialNeedsPreferences.Pm);
    
                fApptView.Model.IsMonChecked = selReq.Patient.SpecialNeedsPreferences.Monday;
                fApptView.Model.IsTueChecked = selReq.Patient.SpecialNeedsPreferences.Tuesday;
                fApptView.Model.IsWedChecked = selReq.Patient.SpecialNeedsPreferences.Wednesday;
                fApptView.Model.IsThuChecked = selReq.Patient.SpecialNeedsPreferences.Thursday;
                fApptView.Model.IsFriChecked = selReq.Patient.SpecialNeedsPreferences.Friday;
                fApptView.Model.IsSatChecked = selReq.Patient.SpecialNeedsPreferences.Saturday;
                fApptView.Model.AppointmentRequest = selReq;

                (fApptView as FindApptView).OriginalDesiredDate = OriginalDesiredDate;

                CLaunchWindow.LaunchWindow(fApptView,
                    "Find Appointment for " + selReq.Patient.Name, 640, 810, "FindApptDialog", true, true,
                    false, true, (fApptView as FindApptView).Background);

                // The request's DesiredApptDate is set back to the value captured before
                // launching.
                selReq.DesiredApptDate = OriginalDesiredDate;
            }
            catch (Exception ex)
            {
                TraceLog.LogException(GetType().Name, "ShowDialog", ex);
                // The exception is logged first, then shown to the user with its message appended.
                TELDANOMessageWindow.DisplayDialog(ErrorSeverity.Error, "Find Appointment",
                        "There was a problem opening the Find Appointment dialog.\n"+ex.Message, null);
            }
        }

        /// <summary>
        /// Shows the model's view modally and returns the model's DialogResult; any exception is
        /// logged and reported, and the method returns false.
        /// </summary>
        public bool ShowMRTCCancelDialog(IConfirmCloseMRTCRequestPresentationModel model)
        {
            try
            {
                model.View.ShowDialog();
                return model.DialogResult;
            }
            catch (Exception ex)
            {
                TraceLog.LogException(GetType().Name, "Show MRTC Cancel Dialog", ex);
                Keys.AlertUserError(this, ex, "MRTC Cancel");
                return false;
            }
        }

        /// <summary>
        /// Builds the rows in three passes that share the same collection: preferred dates, then
        /// child requests, then existing appointments. Row order is the order in which rows were
        /// created.
        /// </summary>
        public static ObservableCollection<BookApptPresentationModel> LoadMRTCChildRequests(
            IDataAccessService dataAccessService, AppointmentRequest parentRequest)
        {
            var bookedAppointments = new ObservableCollection<BookApptPresentationModel>();

            // Use the preferred dates that the provider selected to add to booking grid
            List<string> preferredDates = new List<string>();
            // The call fills preferredDates and returns a count; rows are pre-created from the
            // dates only when that count is above 1.
            int preferredDateCnt = dataAccessService.GetMRTCChildPreferredDates(parentRequest.ApptRequestIen, preferredDates);
            if (preferredDateCnt > 1)
            {
                foreach (string strDate in preferredDates)
                {
                    // Convert.ToDateTime parses with the current culture. For example, three dates
                    // produce rows with Index 1, 2 and 3 and no request yet.
                    DateTime dt = Convert.ToDateTime(strDate);
                    var bookReq = CreateBookingRecord(bookedAppointments, dt);
                }
            }

            // First, create a booking record for every child request, and augment it with pertinent info.
            for (int i = 0; i < parentRequest.MRTCAppointmentRequestIENs.Count; i++)
            {
                var req = parentRequest.MRTCAppointmentRequestIENs[i];

                // The parent's own IEN can appear in the child list and is skipped.
                if (req == parentRequest.ApptRequestIen)
                    continue;

                var childReq = dataAccessService.GetApptRequestByRequestIEN(req);
                if (childReq != null)
                {
                    // Matches a row by exact DateTime equality, including the time part. With no
                    // match, a new row is appended. If two children share a date, the later one
                    // replaces the earlier one's Request on the same row.
                    var bookReq = bookedAppointments.FirstOrDefault(br => 
                        br.DesiredDate.Value.CompareTo(childReq.DesiredApptDate.Value) == 0);
                    if (bookReq == null) bookReq = CreateBookingRecord(bookedAppointments, childReq.DesiredApptDate.Value);
                    bookReq.Request = childReq; // Augment the record with the request
                }
            }

            // Now make a list of those requests that got processed.
            var childRequests = bookedAppointments.Where(br => br.Request != null).ToList();

            // Lastly, augment any existing appointment into the fold.
            for (int i = 0; i < parentRequest.MRTCAppointmentIENs.Count; i++)
            {
                var appt = parentRequest.MRTCAppointmentIENs[i];
                // Empty appointment IENs are skipped without a lookup.
                if (!string.IsNullOrEmpty(appt))
                {
                    var schAppt = dataAccessService.GetAppointmentByAppointmentID(appt);
                    if (schAppt != null)
                    {
                        // An appointment is tied to the row whose request IEN equals the
                        // appointment's APPTREQTYPE_REQIEN; appointments with no such row are
                        // dropped.
                        var bookReq = childRequests.FirstOrDefault(
                            br => br.Request.ApptRequestIen == schAppt.APPTREQTYPE_REQIEN);
                        if (bookReq != null)
                        {
                            // Links the appointment back to its request in both directions before
                            // it is exposed on the row.
                            schAppt.MRTCParentRequestIEN = bookReq.Request.ApptRequestIen;
                            schAppt.AppointmentRequest = bookReq.Request;
                            bookReq.Appointment = schAppt;
                        }
                    }
                }
            }

            return bookedAppointments;
        }

        public static BookApptPresentationModel CreateBookingRecord(
            ObservableCollection<BookApptPresentationModel> bookedAppointments, DateTime desiredDate)
        {
            // Index is 1-based and taken from the current count, so on an empty collection the
            // first record gets 1 and the next gets 2.
            var index = bookedAppointments.Count + 1;
            var rec = new BookApptPresentationModel(index, desiredDate);

            bookedAppointments.Add(rec);
            return rec;
        }
    }
}
