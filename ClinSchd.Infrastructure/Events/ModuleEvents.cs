using System;
using System.Windows;
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure.Events
{
    /// <summary>"appointmentId^0|1^reason^notes" of the cancelled appointment.</summary>
    public class AppointmentCancelledEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// The payload is untyped; subscribers must cast it to what the publisher sends.
    /// </summary>
    public class UpdateFutureAppointmentsEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>The IEN of the request whose find-appointment dialog is to close.</summary>
    public class CloseFindAppointmentEvent : CompositePresentationEvent<string>
    {
    }

    public class RefreshDemographics : CompositePresentationEvent<string>
    {
    }

    public class VAR_ServiceStatusEvent : CompositePresentationEvent<VAR_StatusEnum>
    {
    }

    public class RefreshRMGridEvent : CompositePresentationEvent<Patient>
    {
    }

    public class PatientDisabilitiesEvent : CompositePresentationEvent<PatientDisabilitiesArgs>
    {
    }

    public class SelectRequestEvent : CompositePresentationEvent<string>
    {
    }

    public class ClearRMGridFilters : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// FindApptController handles this on the UI thread and keeps its subscription alive.
    /// </summary>
    public class LaunchMRTCCancelDialog : CompositePresentationEvent<LaunchMRTCCancelDialogArgs>
    {
    }

    public class LaunchContactAttemptDialogEvent : CompositePresentationEvent<AppointmentRequest>
    {
    }

    public class ResetCalendarEvent : CompositePresentationEvent<DateTime>
    {
    }

    public class PatientSelectedEvent : CompositePresentationEvent<Patient>
    {
    }

    public class UnselectClinicEvent : CompositePresentationEvent<string>
    {
    }

    public class VAR_CloseRequestDetailsDialog : CompositePresentationEvent<string>
    {
    }

    public class RemoveRequestEvent : CompositePresentationEvent<string>
    {
    }

    public class LaunchPrerequisitesDialogEvent : CompositePresentationEvent<AppointmentRequest>
    {
    }

    public class VAR_RequestLookupEvent : CompositePresentationEvent<VAR_RequestLookupEventPayload>
    {
    }

    public class VAR_PatientLookupEvent : CompositePresentationEvent<VAR_PatientLookupEventPayload>
    {
    }

    /// <summary>A veteran request looked up by the VAR module; Sender names the lookup.</summary>
    public class VAR_RequestLookupEventPayload
    {
        public string Sender { get; set; }
        public AppointmentRequest AppointmentRequest { get; set; }
    }

    /// <summary>The patient of a veteran request, for the ribbon to select.</summary>
    public class VAR_PatientLookupEventPayload
    {
        public string Sender { get; set; }
        public Patient Patient { get; set; }
        public AppointmentRequest AppointmentRequest { get; set; }
    }

    /// <summary>Shows a patient's disabilities over the given window.</summary>
    public class PatientDisabilitiesArgs
    {
        /// <summary>
        /// Values are fixed at construction, so one subscriber cannot change the payload another
        /// sees.
        /// </summary>
        public PatientDisabilitiesArgs(Window owner, Patient patient, bool isModal)
        {
            Owner = owner;
            Patient = patient;
            IsModal = isModal;
        }

        public Window Owner { get; private set; }
        public Patient Patient { get; private set; }
        public bool IsModal { get; private set; }
    }

    /// <summary>The MRTC request or appointment to cancel or close, and the chosen clause.</summary>
    public class LaunchMRTCCancelDialogArgs
    {
        /// <summary>
        /// Values are fixed at construction, as with PatientDisabilitiesArgs.
        /// </summary>
        public LaunchMRTCCancelDialogArgs(AppointmentRequest request, SchdAppointment appointment, string selectedClause, Window owner)
        {
            Request = request;
            Appointment = appointment;
            SelectedClause = selectedClause;
            Owner = owner;
        }

        public AppointmentRequest Request { get; private set; }
        public SchdAppointment Appointment { get; private set; }
        public string SelectedClause { get; private set; }
        /// <summary>
        /// A null Owner makes FindApptController parent the confirmation on Keys.MainWindow.
        /// </summary>
        public Window Owner { get; private set; }
    }
}
