/*
 * Builds the web-service Appointment for an ad-hoc video visit from a CreateVideoVisitRequestData.
 * The appointment gets one patient, with guests attached to it as caregiver invitees, and one
 * provider located at a VA facility. Invited VA staff become invitees on the appointment itself.
 * Missing patient or facility time zones default to Eastern, and the appointment date is converted
 * to UTC before it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELBERIA.Data.WebServices.VideoVisitWebService;
using BELBERIA.Domain.Entities.VideoVisit.Requests;

namespace BELBERIA.Data.WebServices.Mapper
{
    public static class CreateVideoVisitMapper
    {
        /// <summary>
        /// Maps one patient and one provider into a single ad-hoc appointment from the TELDANO source
        /// system. The Id stays empty.
        /// </summary>
        public static Appointment ToServiceModel(this CreateVideoVisitRequestData domainModel)
        {
            // The patient is identified by ICN under the fixed authority "ICN" and always gets a
            // non-VA location; when PatientTimeZone is null, Eastern is used instead of calling
            // TimeZoneMapper.
            var patient = new VideoVisitWebService.Patient
            {
                Id = new PersonIdentifier
                {
                    UniqueId = domainModel.PatientIcn,
                    AssigningAuthority = "ICN"
                },
                Location = new VideoVisitWebService.Location
                {
                    Type = VideoVisitWebService.LocationType.NonVA
                },
                Name = new VideoVisitWebService.PersonName
                {
                    FirstName = domainModel.PatientFirstName,
                    LastName = domainModel.PatientLastName
                },
                ContactInformation = new ContactInformation
                {
                    PreferredEmail = domainModel.PatientEmail,
                    Mobile = domainModel.PatientMobile,
                    TimeZone =
                        domainModel.PatientTimeZone.HasValue
                            ? (VideoVisitWebService.TimeZone?)TimeZoneMapper.ToServiceModel(
                                domainModel.PatientTimeZone.GetValueOrDefault())
                            : VideoVisitWebService.TimeZone.Eastern
                }
            };

            // When Guests is null, patient.Invities is never assigned; an empty Guests collection
            // instead yields an empty list.
            if (domainModel.Guests != null)
            {
                var invitees = new List<VideoVisitWebService.Invitee>();
                // Each guest maps one-to-one to a CAREGIVER invitee, in the order Guests
                // enumerates them.
                invitees.AddRange(domainModel.Guests.Select(guest => new Invitee
                {
                    Name = new VideoVisitWebService.PersonName
                    {
                        FirstName = guest.FirstName,
                        LastName = guest.LastName
                    },
                    Email = guest.EmailAddress,
                    InviteType = VideoVisitWebService.InviteType.CAREGIVER
                }));

                patient.Invities = invitees;
            }

            // The service model holds lists, so the single patient is wrapped in a one-element
            // list; the same is done for the provider below.
            var patients = new VideoVisitWebService.Patients
            {
                Patient = new List<VideoVisitWebService.Patient> {patient}
            };

            var provider = new VideoVisitWebService.Provider
            {
                Id = new VideoVisitWebService.PersonIdentifier
                {
                    UniqueId = domainModel.ProviderIen,
                    AssigningAuthority = "DFN-" + domainModel.VistaInstanceId
                },
                ContactInformation = new VideoVisitWebService.ContactInformation
                {
                    PreferredEmail = domainModel.ProviderEmail,
                    AlternativeEmail = domainModel.ProviderAlternateEmail,
                    Mobile = domainModel.ProviderMobile,
                    TimeZone =
                        domainModel.FacilityTimeZone.HasValue
#pragma warning disable 0618
                            ? (VideoVisitWebService.TimeZone?)TimeZoneMapper.ToServiceModel(
                                domainModel.FacilityTimeZone.GetValueOrDefault())
#pragma warning restore 0618
                            : VideoVisitWebService.TimeZone.Eastern
                },
                Location = new VideoVisitWebService.Location
                {
                    Type = VideoVisitWebService.LocationType.VA,
                    Facility = new VideoVisitWebService.Facility
                    {
                        Name = domainModel.FacilityName,
                        SiteCode = domainModel.FacilitySiteCode,
                        TimeZone = domainModel.FacilityTimeZone.HasValue
                            ? (VideoVisitWebService.TimeZone)
                            TimeZoneMapper.ToServiceModel(
                                domainModel.FacilityTimeZone.GetValueOrDefault())
                            : VideoVisitWebService.TimeZone.Eastern
                    }
                }
            };

            var providers = new VideoVisitWebService.Providers
            {
                Provider = new List<VideoVisitWebService.Provider> {provider}
            };

            // This list is created even when InvitedVaStaff is null, so the appointment's Invities
            // is an empty list rather than null.
            var invities = new List<VideoVisitWebService.Invitee>();
            if (domainModel.InvitedVaStaff != null)
            {
                // Each staff member becomes a STAFF invitee, kept apart from the patient's
                // caregiver invitees.
                invities.AddRange(domainModel.InvitedVaStaff.Select(staffMember => new Invitee
                {
                    Name = new VideoVisitWebService.PersonName
                    {
                        FirstName = staffMember.FirstName,
                        LastName = staffMember.LastName
                    },
                    Email = staffMember.EmailAddress,
                    InviteType = VideoVisitWebService.InviteType.STAFF
                }));
            }

            // When AppointmentDate is null, GetValueOrDefault supplies DateTime.MinValue, and that
            // value is still converted and sent as DateTime.
            var serviceAppointment = new Appointment()
            {
                DesiredDate = domainModel.DesiredDate,
                AppointmentKind = AppointmentKind.ADHOC,
                Duration = domainModel.Duration,
                DateTime = convertToUtcIso8601DateTimeOffSet(domainModel.AppointmentDate.GetValueOrDefault()),
                Id = "",
                Patients = patients,
                SourceSystem = "TELDANO",
                Providers = providers,
                Invities = invities
            };

            return serviceAppointment;
        }

        /// <summary>
        ///     Converts the appointment date to a UTC (Zulu) date and time offset.
        /// </summary>
        private static DateTimeOffset convertToUtcIso8601DateTimeOffSet(DateTime appointmentDateTime)
        {
            // ToUniversalTime treats a Local or Unspecified DateTime as local time and leaves a
            // Utc value unchanged. The round-trip "o" format of the UTC value ends in "Z", so
            // Parse gives a zero offset. For example, 09:00 local at UTC-5 becomes 14:00 +00:00.
            return DateTimeOffset.Parse(appointmentDateTime.ToUniversalTime()
                .ToString("o", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
