/*
 * Builds the video-visit service's cancel request from a domain cancel request, attaching a single
 * booking status for the patient keyed by ICN.
 */
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using VVSSPostCancelAppointment = BELBERIA.Data.WebServices.VideoVisitWebService.CancelAppointmentRequest;
using VVSSStatusCode = BELBERIA.Data.WebServices.VideoVisitWebService.StatusCode;
using BELBERIA.Data.WebServices.VideoVisitWebService;
using System.Collections.Generic;

namespace BELBERIA.Data.WebServices.Mapper
{
    public static class CancelVideoVisitMapper
    {
        public static VVSSPostCancelAppointment ToServiceModel(this CancelVideoVisitRequestData domainModel)
        {
            // The status list starts empty and receives exactly one entry, the patient's,
            // identified with assigning authority "ICN".
            var statuses = new PersonBookingStatuses { PersonBookingStatus = new List<PersonBookingStatus>() };
            // Any CancelledByClinic value other than false maps to Cancelled; only an explicit
            // false maps to PatientCancelled.
            var statusCode = domainModel.CancelledByClinic != false ? VVSSStatusCode.Cancelled : VVSSStatusCode.PatientCancelled;
            // The chosen status code is the only part of this entry that varies with who
            // cancelled.
            statuses.PersonBookingStatus.Add(new PersonBookingStatus
            {
                Id = new PersonIdentifier
                {
                    UniqueId = domainModel.PatientIcn,
                    AssigningAuthority = "ICN"
                },
                Status = new Status
                {
                    Code = statusCode
                }
            });

            // The id is lower-cased before sending, and a null VideoVisitId throws. SourceSystem
            // always identifies this client as "TELDANO".
            return new VVSSPostCancelAppointment
            {
                Id = domainModel.VideoVisitId.ToLower(),
                SourceSystem = "TELDANO",
                PatientBookingStatuses = statuses
            };
        }
    }
}
