/*
 * Declares storage of a video visit appointment id in VistA, keyed by patient, a clinic or
 * resource string, and the appointment DateTime. Save, get and delete each return a string.
 */
using System;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IVistaVideoVisitAppointmentGateway
    {
        string SaveVideoVisitAppointmentId(string patientIen, string clinicIen, DateTime appointmentDate, string videoVisitAppointmentId);
        string GetVideoVisitAppointmentId(string patientIen, string resourceId, DateTime appointmentDate);
        string DeleteVideoVisitAppointmentId(string patientIen, string resourceId, DateTime appointmentDate);
    }
}
