/*
 * Builds the service request that resends a video visit's notifications. The patient's and the
 * provider's email, mobile and time zone go into a two-entry contact list, and the appointment id
 * travels alongside that list. A time zone that is present is converted with
 * TimeZoneMapper.ToServiceModel, the same conversion the Alaska fallback calls as an extension
 * method.
 */
using System.Collections.Generic;
using BELBERIA.Data.WebServices.VideoVisitWebService;
using BELBERIA.Domain.Entities.VideoVisit;
using TimeZone = BELBERIA.Domain.Entities.VideoVisit.Enums.TimeZone;

namespace BELBERIA.Data.WebServices.Mapper
{
    public static class ResendVideoVisitNotificationMapper
    {
        /// <summary>
        /// Nothing is validated here: null emails, mobiles or ICN pass through to the service as
        /// null.
        /// </summary>
        public static NotificationContactSendRequest ToServiceModel(this BELBERIA.Domain.Entities.VideoVisit.Requests.ResendVideoVisitNotificationRequestData domainModel)
        {
            // The list always holds exactly two entries, patient first and then provider. Each
            // entry falls back to Alaska's zone when its time zone is missing.
            var personAppointmentContactList = new List<VideoVisitWebService.PersonAppointmentContact>();
            personAppointmentContactList.Add(new PersonAppointmentContact
            {
                Email = domainModel.PatientEmail,
                Mobile = domainModel.PatientMobile,
                Icn = domainModel.PatientIcn,
                TimeZone = domainModel.PatientTimeZone.HasValue
                    ? TimeZoneMapper.ToServiceModel(domainModel.PatientTimeZone.GetValueOrDefault())
                    : TimeZone.America_Anchorage.ToServiceModel()
            });

            personAppointmentContactList.Add(new PersonAppointmentContact
            {
                Email = domainModel.ProviderEmail,
                Mobile = domainModel.ProviderMobile,
                Icn = domainModel.PatientIcn,
                TimeZone = domainModel.ProviderTimeZone.HasValue
                    ? TimeZoneMapper.ToServiceModel(domainModel.ProviderTimeZone.GetValueOrDefault())
                    : TimeZone.America_Anchorage.ToServiceModel()
            });

            // AppointmentId is lower-cased as in the create/edit mapping, and the ?. keeps a null
            // id null instead of throwing.
            return new NotificationContactSendRequest
            {
                PersonAppointmentContactList = personAppointmentContactList,
                Id = domainModel.AppointmentId?.ToLower()
            };
        }
    }
}
