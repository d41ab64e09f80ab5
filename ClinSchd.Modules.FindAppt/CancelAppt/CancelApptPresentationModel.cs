/*
 * Builds a CancelAppointment from the dialog's choices, sends it through
 * IDataAccessService.CancelAppointment, and publishes the outcome on AppointmentCancelledEvent.
 * One model serves one dialog: the controller calls Cancel after OK and Dismiss otherwise, and
 * each of these publishes exactly once, so the code waiting on the event always gets an answer.
 */
using System;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Events;

namespace ClinSchd.Modules.FindAppt.CancelAppt
{
    /// <summary>
    /// Cancels the appointment of a LaunchCancelApptDialogEvent with the reason and remarks the
    /// user gives, then announces it through AppointmentCancelledEvent as
    /// "APPOINTMENTID^CanceledByClinic^Reason^Notes^CannedComments" ('*' standing for '^' in the
    /// comments). A dismissed dialog, or a cancel the server refuses, is announced with null.
    /// </summary>
    public class CancelApptPresentationModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDataAccessService _dataAccessService;

        public CancelApptPresentationModel(IEventAggregator eventAggregator, IDataAccessService dataAccessService, CancelApptDialogEventPayload payload)
        {
            _eventAggregator = eventAggregator;
            _dataAccessService = dataAccessService;
            Appointment = payload.ApptToCancel;
            // The clinic is the default canceller; CancelledByPatient only negates this flag, so
            // the two can never both be true.
            CancelledByClinic = true;
        }

        public SchdAppointment Appointment { get; private set; }

        public bool CancelledByClinic { get; set; }

        public bool CancelledByPatient
        {
            get { return !CancelledByClinic; }
            set { CancelledByClinic = !value; }
        }

        public string Reason { get; set; }

        public string Remarks { get; set; }

        public string CannedComments { get; set; }

        /// <summary>Returns "" when cancelled, else the server's message.</summary>
        public string Cancel()
        {
            // The desired date comes from the linked request when it has one, else from the
            // appointment's own date text; when neither yields a date, today is used for both
            // desired dates.
            var desiredDate = Appointment.AppointmentRequest?.DesiredApptDate;
            DateTime date;
            if (!desiredDate.HasValue && Keys.Methods.TryParseDateTime(Appointment.DesiredAppointmentDate, out date))
                desiredDate = date;

            var cancelAppt = new CancelAppointment
            {
                ApptID = Appointment.APPOINTMENTID,
                CancelledByClinic = CancelledByClinic,
                ReasonIEN = Reason,
                Notes = Remarks ?? string.Empty,
                CannedComments = CannedComments ?? string.Empty,
                OriginalDesiredDate = desiredDate ?? DateTime.Today,
                PatientDesiredDate = desiredDate ?? DateTime.Today
            };

            var result = _dataAccessService.CancelAppointment(cancelAppt, Appointment);
            // For example, appointment "123" cancelled by the clinic with reason "5", notes "late"
            // and comments "a^b" publishes "123^1^5^late^a*b"; the '*' keeps the comments in one
            // field.
            _eventAggregator.GetEvent<AppointmentCancelledEvent>().Publish(string.IsNullOrEmpty(result)
                ? $"{cancelAppt.ApptID}^{(cancelAppt.CancelledByClinic ? "1" : "0")}^{cancelAppt.ReasonIEN}^{cancelAppt.Notes}^{cancelAppt.CannedComments.Replace('^', '*')}"
                : null);
            // The controller shows a non-empty result to the user.
            return result;
        }

        /// <summary>The dialog was closed without cancelling.</summary>
        public void Dismiss()
        {
            // Null tells listeners that nothing was cancelled.
            _eventAggregator.GetEvent<AppointmentCancelledEvent>().Publish(null);
        }
    }
}
