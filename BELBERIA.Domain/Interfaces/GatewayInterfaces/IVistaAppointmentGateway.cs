/*
 * Declares VistA appointment lookups and actions keyed by patient dfn or record IENs, all passed
 * as strings. Results come back as dedicated response types, plain strings, a bool for the
 * specialty test, or a JsonParseResults wrapper around parsed patient-friendly appointments.
 */
using System.Collections.Generic;
using BELBERIA.Domain.Entities.Appointment;
using BELBERIA.Domain.Entities.Appointment.Requests;
using BELBERIA.Domain.Entities.Appointment.Responses;
using BELBERIA.Domain.Entities.ClinicAppointment;
using BELBERIA.Domain.Entities.ClinicAppointment.Responses;
using BELBERIA.Domain.Entities.Validation;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IVistaAppointmentGateway
    {
        VerifyDemographicsResponse VerifyDemographics(string dfn);
        string GetPrerequisite(string prerequisiteIEN);
        PatientContactAttemptsResponse GetPatientContactAttempts(string apptRequestType, string apptRequestIen);
        /// <summary>
        /// The single form takes the check-in status to look up, and the plural form returns a list
        /// for the appointment.
        /// </summary>
        VistaAppointmentCheckinStatus GetAppointmentCheckinStatus(string appointmentIen, string checkinStatus);
        List<VistaAppointmentCheckinStatus> GetAppointmentCheckinStatuses(string appointmentIen);
        string BlockAndMove(string appointmentId, string clinicId, string apptDate);
        /// <summary>
        /// Only this call and GetRemoteVisits take a station id and a JSON web token besides the
        /// dfn.
        /// </summary>
        GetDemographicsResponse GetDemographics(string stationId, string dfn, string jwt);
        GetRemoteVisitsResponse GetRemoteVisits(string stationId, string dfn, string jwt);
        string GetStationId();
        JsonParseResults<PatientFriendlyAppointment> GetAppointmentsForPatientFriendlyPrint(string patientIen);
        CreateWalkInResponse CreateWalkIn(CreateWalkInRequestData requestData);
        bool IsServiceSpecialtyMentalHealth(string specialtyIen);
    }
}
