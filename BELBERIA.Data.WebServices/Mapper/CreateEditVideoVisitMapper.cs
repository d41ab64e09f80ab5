/*
 * Builds the video visit service's Appointment message from the domain's create/edit request in
 * one extension method. It assembles a single patient and a single provider, adds guests as
 * caregiver invitees on the patient and VA staff as staff invitees on the appointment, and then
 * fills fixed values for kind, type, source system and scheduling request type. The appointment
 * time string goes through convertToUtcIso8601DateTimeOffSet to become a value with a zero offset.
 * Time zones go through TimeZoneMapper.ToServiceModel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BELBERIA.Data.WebServices.VideoVisitWebService;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Entities.VideoVisit.Interfaces;
using AppointmentType = BELBERIA.Data.WebServices.VideoVisitWebService.AppointmentType;
using Facility = BELBERIA.Data.WebServices.VideoVisitWebService.Facility;
using TimeZone = BELBERIA.Domain.Entities.VideoVisit.Enums.TimeZone;

namespace BELBERIA.Data.WebServices.Mapper
{
    public static class CreateEditVideoVisitMapper
    {
        /// <summary>
        /// A missing time zone for the patient, provider or facility is sent as Alaska's
        /// (America/Anchorage).
        /// </summary>
        public static VideoVisitWebService.Appointment ToServiceModel(this ICreateEditVideoVisitRequestData domainModel)
        {
            // The patient's location is NonVA but carries the same ClinicIen and ClinicName as the
            // provider's VA location below.
            var patient = new VideoVisitWebService.Patient
            {
                Id = new PersonIdentifier
                {
                    UniqueId = domainModel.PatientIcn,
                    AssigningAuthority = "ICN"
                },
                Location = new Location
                {
                    Type = LocationType.NonVA,
                    Clinic = new Clinic
                    {
                        Ien = domainModel.ClinicIen,
                        Name = domainModel.ClinicName
                    }
                },
                Name = new PersonName
                {
                    FirstName = domainModel.PatientFirstName,
                    LastName = domainModel.PatientLastName
                },
                HasMobileGFE = domainModel.HasMobileGfe,
                ContactInformation = new ContactInformation
                {
                    PreferredEmail = domainModel.PatientEmail,
                    Mobile = domainModel.PatientMobile,
                    TimeZone = domainModel.PatientTimeZone.HasValue
                        ? TimeZoneMapper.ToServiceModel(domainModel.PatientTimeZone.GetValueOrDefault())
                        : TimeZone.America_Anchorage.ToServiceModel()
                }
            };

            // When Guests is null, Invities on the patient stays unset. An empty Guests collection
            // gives an empty list.
            if (domainModel.Guests != null)
            {
                var invities = new List<Invitee>();

                invities.AddRange(domainModel.Guests.Select(guest => new Invitee
                {
                    Name = new PersonName
                    {
                        FirstName = guest.FirstName,
                        LastName = guest.LastName
                    },
                    Email = guest.EmailAddress,
                    InviteType = InviteType.CAREGIVER
                }));

                patient.Invities = invities;
            }

            // The service takes patients and providers as list wrappers, and this message always
            // holds exactly one of each.
            var patients = new VideoVisitWebService.Patients 
            {
                Patient = new List<VideoVisitWebService.Patient> { patient } 
            };

            // The assigning authority joins "DFN-" with VistaInstanceId, so an id of 500 gives
            // "DFN-500". string.Concat treats a null id as empty, which gives just "DFN-".
            var appointmentProvider = new VideoVisitWebService.Provider
            {
                Id = new PersonIdentifier
                {
                    UniqueId = domainModel.ProviderIen,
                    AssigningAuthority = string.Concat("DFN-", domainModel.VistaInstanceId)
                },
                ContactInformation = new ContactInformation
                {
                    PreferredEmail = domainModel.ProviderEmail,
                    AlternativeEmail = domainModel.ProviderAlternateEmail,
                    Mobile = domainModel.ProviderMobile,
                    TimeZone = domainModel.ProviderTimeZone.HasValue
                        ? TimeZoneMapper.ToServiceModel(domainModel.ProviderTimeZone.GetValueOrDefault())
                        : TimeZone.America_Anchorage.ToServiceModel()
                },

                Name = new PersonName
                {
                    FirstName = domainModel.ProviderFirstName,
                    LastName = domainModel.ProviderLastName
                },

                Location = new Location
                {
                    Type = LocationType.VA,
                    Facility = new Facility
                    {
                        Name = domainModel.FacilityName,
                        SiteCode = domainModel.FacilitySiteCode,
                        TimeZone = domainModel.FacilityTimeZone.HasValue
                            ? TimeZoneMapper.ToServiceModel(domainModel.FacilityTimeZone.GetValueOrDefault())
                            : TimeZone.America_Anchorage.ToServiceModel()
                    },

                    Clinic = new Clinic
                    {
                        Ien = domainModel.ClinicIen,
                        Name = domainModel.ClinicName
                    }
                }
            };

            var providers = new VideoVisitWebService.Providers
            {
                Provider = new List<VideoVisitWebService.Provider>
                {
                    appointmentProvider
                }
            };

            // Unlike the patient's guest list, this list is always created, so the appointment
            // gets an empty Invities list when InvitedVaStaff is null.
            var invitees = new List<Invitee>();
            if (domainModel.InvitedVaStaff != null)
            {
                invitees.AddRange(domainModel.InvitedVaStaff.Select(provider => new Invitee
                {
                    Name = new PersonName
                    {
                        FirstName = provider.FirstName,
                        LastName = provider.LastName
                    },
                    Email = provider.EmailAddress,
                    InviteType = InviteType.STAFF
                }));
            }

            // A null Duration becomes 0. AppointmentId is lower-cased through ?., so a null id
            // stays null. The date conversion throws when AppointmentDate is null or is not a
            // readable date.
            var createEditAppointmentRequestMessage = new VideoVisitWebService.Appointment
            {
                DesiredDate = domainModel.DesiredDate,
                AppointmentKind = AppointmentKind.ADHOC,
                Duration = domainModel.Duration.GetValueOrDefault(),
                DateTime = convertToUtcIso8601DateTimeOffSet(domainModel.AppointmentDate),
                Id = domainModel.AppointmentId?.ToLower(),
                Patients = patients,
                SourceSystem = "TELDANO",
                Providers = providers,
                Invities = invitees,
                Type = AppointmentType.REGULAR,
                SchedulingRequestType = VideoVisitWebService.SchedulingRequestType.OTHER_THAN_NEXT_AVAILABLE_PATIENT_REQUESTED
            };

            return createEditAppointmentRequestMessage;
        }

        private static DateTimeOffset convertToUtcIso8601DateTimeOffSet(string dateTimeString)
        {
            // DateTime.Parse uses the current culture. A string carrying an offset or Z is
            // converted to local time, and one without is taken as local. ToUniversalTime then
            // shifts the local time, so in a zone five hours behind UTC a parsed 10:00 becomes
            // 15:00.
            var appointmentDateTime = DateTime.Parse(dateTimeString);
            appointmentDateTime = appointmentDateTime.ToUniversalTime();
            // The round-trip format "o" on a UTC value ends in "Z", so the parse below yields an
            // offset of +00:00 rather than the machine's local offset.
            var utcFormatedString = appointmentDateTime.ToString("o", CultureInfo.InvariantCulture);

            var utcDTO = DateTimeOffset.Parse(utcFormatedString);

            return utcDTO;
        }

    }
}
