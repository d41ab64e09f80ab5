/*
 * Turns appointments returned by the video-visit web service into domain VideoVisit objects. The
 * list overload does all the field mapping, reading patient details from the first patient and
 * provider, clinic and facility details from the first provider. The single-appointment overload
 * wraps its argument in a one-item list and takes the lone result. Contact preferences come from
 * two helpers that look only at which contact fields are filled in.
 */
using System.Collections.Generic;
using System.Linq;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Entities.VideoVisit.Enums;
using VVSSGetAppointmentResponse = BELBERIA.Data.WebServices.VideoVisitWebService.Appointment;

namespace BELBERIA.Data.WebServices.Mapper
{
    public static class AppointmentToVideoVisitMapper
    {
        public static VideoVisit ToVideoVisitModel(this VVSSGetAppointmentResponse appointment) => 
                                                                ToVideoVisitModel(new List<VVSSGetAppointmentResponse> { appointment }).FirstOrDefault();

        /// <summary>
        /// Every appointment needs at least one patient and one provider, with their Name and
        /// ContactInformation present, since First() and the plain member accesses throw otherwise;
        /// only the first of each is read. ToList at the end runs all projections at once, so such
        /// a failure surfaces during this call.
        /// </summary>
        public static List<VideoVisit> ToVideoVisitModel(this ICollection<VVSSGetAppointmentResponse> appointments)
        {
            // Provider name is "Last, First" when a first name exists, e.g. Smith and Ann give
            // "Smith, Ann", else the last name alone. FacilitySiteCode strips "DFN-" from the
            // provider's assigning authority, so "DFN-500" becomes "500". Guests come from the
            // first patient's invitees and InvitedVaStaff from the appointment's own; either list
            // is null, not empty, when its source is null.
            return appointments.Select(appointment => new VideoVisit
            {
                Id = appointment.Id,
                BookingNotes = appointment.BookingNotes,
                DesiredDate = appointment.DateTime,

                //Patient
                PatientFirstName = appointment.Patients.Patient.First().Name.FirstName,
                PatientLastName = appointment.Patients.Patient.First().Name.LastName,
                PatientIcn = appointment.Patients.Patient.First().Id.UniqueId,
                PatientEmail = appointment.Patients.Patient.First().ContactInformation.PreferredEmail,
                PatientMobile = appointment.Patients.Patient.First().ContactInformation.Mobile,
                PatientTimeZone = VVSSTimeZoneToTimeZoneEnumMapper.ConvertToTimeZoneEnums(appointment.Patients.Patient.First().ContactInformation.TimeZone),

                //Provider
                ProviderTimeZone = VVSSTimeZoneToTimeZoneEnumMapper.ConvertToTimeZoneEnums(appointment.Providers.Provider.First().ContactInformation.TimeZone),
                ProviderEmail = appointment.Providers.Provider.First().ContactInformation.PreferredEmail,
                ProviderMobile = appointment.Providers.Provider.First().ContactInformation.Mobile,
                ProviderAlternateEmail = appointment.Providers.Provider.First().ContactInformation.AlternativeEmail,
                ProviderIen = appointment.Providers.Provider.First().Id?.UniqueId,
                FacilitySiteCode = appointment.Providers.Provider.First().Id?.AssigningAuthority.Replace("DFN-", ""),
                Guests = appointment.Patients.Patient.First().Invities != null ? appointment.Patients.Patient.First().Invities.Select(g => new VideoVisitContact
                {
                    LastName = g.Name?.LastName,
                    FirstName = g.Name?.FirstName,
                    EmailAddress = g.Email,
                }).ToList() : null,
                InvitedVaStaff = appointment.Invities?.Select(b => new VideoVisitContact
                {
                    FirstName = b.Name?.FirstName,
                    LastName = b.Name?.LastName,
                    EmailAddress = b.Email
                }).ToList(),

                ProviderName = !string.IsNullOrEmpty(appointment.Providers.Provider.First().Name.FirstName) ?
                                       appointment.Providers.Provider.First().Name.LastName + ", " + appointment.Providers.Provider.First().Name.FirstName
                                       : appointment.Providers.Provider.First().Name?.LastName,
                ProviderVisitUrl = appointment.Providers.Provider.First().VirtualMeetingRoom?.ShortUrl,
                ProviderPreferredContact = GetProviderContactPreference(appointment),
                PatientPreferredContact = GetPatientContactPreference(appointment),
                ClinicIen = appointment.Providers.Provider.First().Location?.Clinic?.Ien,
                ClinicName = appointment.Providers.Provider.First().Location?.Clinic?.Name,
                HasMobileGfe = appointment.Patients.Patient.First().HasMobileGFE
            }).ToList();
        }

        /// <summary>
        /// Phone, SecondaryEmail or Both depends only on whether Mobile and AlternativeEmail are
        /// filled in.
        /// PreferredEmail is ignored here.
        /// </summary>
        private static ProviderPreferredContactMethodEnum GetProviderContactPreference(VVSSGetAppointmentResponse appt)
        {
            // No appointment, provider list or provider gives None instead of an exception;
            // ContactInformation itself is still assumed non-null.
            if (appt?.Providers?.Provider?.FirstOrDefault() == null)
                return ProviderPreferredContactMethodEnum.None;

            var thisProvider = appt.Providers.Provider.FirstOrDefault();

            // Example: a filled Mobile with an empty AlternativeEmail selects Phone, while both
            // filled selects Both.
            if (string.IsNullOrEmpty(thisProvider.ContactInformation.Mobile) && string.IsNullOrEmpty(thisProvider.ContactInformation.AlternativeEmail))
                return ProviderPreferredContactMethodEnum.None;
            else if (!string.IsNullOrEmpty(thisProvider.ContactInformation.Mobile) && string.IsNullOrEmpty(thisProvider.ContactInformation.AlternativeEmail))
                return ProviderPreferredContactMethodEnum.Phone;
            else if (!string.IsNullOrEmpty(thisProvider.ContactInformation.Mobile) && !string.IsNullOrEmpty(thisProvider.ContactInformation.AlternativeEmail))
                return ProviderPreferredContactMethodEnum.Both;
            else if (string.IsNullOrEmpty(thisProvider.ContactInformation.Mobile) && !string.IsNullOrEmpty(thisProvider.ContactInformation.AlternativeEmail))
                return ProviderPreferredContactMethodEnum.SecondaryEmail;

            return ProviderPreferredContactMethodEnum.None;
        }

        /// <summary>
        /// Unlike the provider helper, this one falls back to Email rather than None, tests
        /// PreferredEmail, and has no email-only branch.
        /// </summary>
        static PatientPreferredContactMethodEnum GetPatientContactPreference(VVSSGetAppointmentResponse appt)
        {
            // A missing appointment, patient list or patient defaults to Email.
            if (appt?.Patients?.Patient?.FirstOrDefault() == null)
                return PatientPreferredContactMethodEnum.Email;

            var thisPatient = appt.Patients.Patient.FirstOrDefault();

            // Both fields empty still yields Email; Mobile alone gives Phone and both filled give
            // Both.
            if (string.IsNullOrEmpty(thisPatient.ContactInformation.Mobile) && string.IsNullOrEmpty(thisPatient.ContactInformation.PreferredEmail))
                return PatientPreferredContactMethodEnum.Email;
            else if (!string.IsNullOrEmpty(thisPatient.ContactInformation.Mobile) && string.IsNullOrEmpty(thisPatient.ContactInformation.PreferredEmail))
                return PatientPreferredContactMethodEnum.Phone;
            else if (!string.IsNullOrEmpty(thisPatient.ContactInformation.Mobile) && !string.IsNullOrEmpty(thisPatient.ContactInformation.PreferredEmail))
                return PatientPreferredContactMethodEnum.Both;

            // Reached when only PreferredEmail is filled in, so an email-only patient also maps to
            // Email.
            return PatientPreferredContactMethodEnum.Email;
        }
    }
}
