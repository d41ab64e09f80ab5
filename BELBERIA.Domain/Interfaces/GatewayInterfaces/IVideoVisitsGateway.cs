/*
 * Declares the calls to the video visit service. Create and edit take typed request data and
 * return the resulting VideoVisit, and lookups go by patient ICN or by id-request data. Cancel
 * returns a string, and the mobile GFE check and the notification resend return a bool.
 */
using System.Collections.Generic;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Entities.VideoVisit.Requests;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IVideoVisitsGateway
    {
        VideoVisit CreateVideoAppointment(CreateVideoVisitRequestData appointmentRequest);
        List<VideoVisit> GetAppointmentForPatient(string patientICN);
        VideoVisit GetAppointmentById(GetVideoVisitByIdRequestData requestData);
        bool GetMobileGfeByPatientIcn(GetMobileGfeByPatientIcnRequestData videoRequest);
        string CancelVideoVisitAppointment(CancelVideoVisitRequestData cancelRequest);
        VideoVisit EditVideoAppointment(EditVideoVisitRequestData appointmentEditRequest);
        bool ResendVideoVisitNotifications(ResendVideoVisitNotificationRequestData resendNotificationRequest);
    }
}
