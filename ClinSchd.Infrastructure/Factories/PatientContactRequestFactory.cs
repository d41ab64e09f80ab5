/*
 * Builds the positional string lists sent as request parameters for reading, inserting and
 * updating patient contact records tied to appointment requests. Each public method turns one
 * model object into an ordered list, and the receiver reads that list by position, so the entry
 * order is part of the contract. The read and insert builders both choose a trailing IEN based on
 * the request type. The insert and update builders share the private translation from contact
 * attempt type to a one-letter code.
 */
using System;
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Infrastructure.Factories
{
    public class PatientContactRequestFactory
    {
        /// <summary>
        /// The first parameter is the request type code; the second is the IEN matching that type.
        /// </summary>
        public static List<string> CreateReadRequestParams(AppointmentRequest appointmentRequest)
        {
            // The type code always comes first, so an unrecognised request type yields a one-entry
            // list with no IEN after it.
            var parameters = new List<string> { Keys.AppointmentRequestTypeCode(appointmentRequest.AppointmentRequestType) };

            // Each request type keeps its IEN in a different property. PtCSch and consult or
            // procedure IENs pass through ToString, while the others are added as they stand.
            switch (appointmentRequest.AppointmentRequestType)
            {
                case "PtCSch":
                    parameters.Add(appointmentRequest.PtCSchRequestIen.ToString());
                    break;
                case "EWL":
                    parameters.Add(appointmentRequest.RequestManagmentIen);
                    break;
                case "APPT":
                case "RTC":
                case "VETERAN":
                case "W2VA":
                case "MOBILE":
                    parameters.Add(appointmentRequest.ApptRequestIen);
                    break;
                case "CONSULT":
                case "PROCEDURE":
                    parameters.Add(appointmentRequest.ConsultationRequestIen.ToString());
                    break;
            }

            return parameters;
        }

        public static List<string> CreateReadRequestParams(SchdAppointment appointment)
        {
            // Five positional entries: patient, clinic, desired date, request type and a trailing
            // empty string. The date goes through Convert.ToDateTime, then a custom format in
            // which each slash is replaced by the current culture's date separator, with month and
            // day zero-padded before a four-digit year.
            var parameters = new List<string>
            { 
                appointment.Patient.IEN,
                appointment.ClinicIen,
                Convert.ToDateTime(appointment.DesiredAppointmentDate).ToString("MM/dd/yyyy"),
                appointment.APPTREQTYPE_REQTYPE,
                ""
            };

            return parameters;
        }

        /// <summary>
        /// Yields a one-entry list holding only the patient contact file IEN.
        /// </summary>
        public static List<string> CreateReadMulipleRequestParams(PatientContact patientContact)
        {
            var parameters = new List<string> { patientContact.PatientContactFileIen.ToString() };
            return parameters;
        }

        /// <summary>
        /// Only the clinic IEN is sent for this request.
        /// </summary>
        public static List<string> CreateStopCodeRequestParams(AppointmentRequest appointmentRequest)
        {
            var parameters = new List<string>
            {
                appointmentRequest.ClinicIen
            };
            return parameters;
        }

        /// <summary>
        /// A missing service specialty is sent as an empty string instead of failing. The last
        /// fixed entry is a local-time stamp taken when the list is built, not when the server
        /// handles it.
        /// </summary>
        public static List<string> CreateInsertRequestParams(AppointmentRequest appointmentRequest, ContactAttempt newcontactAttempt)
        {
            // Order matters: the server reads these by position, and the type-specific IEN is
            // appended after them as the tenth entry.
            var parameters = new List<string>()
            {
                appointmentRequest.Patient.IEN,
                appointmentRequest.ClinicIen,
                Convert.ToDateTime(appointmentRequest.DesiredApptDate).ToString("MM/dd/yyyy"),
                Keys.AppointmentRequestTypeCode(appointmentRequest.AppointmentRequestType),
                appointmentRequest.ServiceSpecialty != null ? appointmentRequest.ServiceSpecialty.Ien : "",
                newcontactAttempt.ContactAttemptDateTime.ConvertToFilemanDateTime(),
                _TranslateContactAttemptType(newcontactAttempt.ContactAttemptType),
                 newcontactAttempt.Comments,
                DateTime.Now.ConvertToFilemanDateTime()
            };

            // Only the types listed here append a tenth entry. Any other type, including W2VA and
            // MOBILE, which the read builder handles, leaves the list at nine entries.
            switch (appointmentRequest.AppointmentRequestType)
            {
                case "PtCSch":
                    parameters.Add(appointmentRequest.PtCSchRequestIen.ToString());
                    break;
                case "EWL":
                    parameters.Add(appointmentRequest.RequestManagmentIen);
                    break;
                case "APPT":
                case "RTC":
                case "VETERAN":
                    parameters.Add(appointmentRequest.ApptRequestIen.ToString());
                    break;
                case "CONSULT":
                case "PROCEDURE":
                    parameters.Add(appointmentRequest.ConsultationRequestIen.ToString());
                    break;
            }

            return parameters;
        }

        /// <summary>
        /// Updates by patient contact file IEN only; throws if the request has no PatientContact.
        /// </summary>
        public static List<string> CreateUpdateRequestParams(AppointmentRequest appointmentRequest, ContactAttempt newcontactAttempt)
        {
            // These five entries repeat the attempt fields of the insert list, but are keyed by
            // the contact file IEN in place of the patient, clinic and request details.
            var parameters = new List<string>()
            {
                appointmentRequest.PatientContact.PatientContactFileIen.ToString(),
                newcontactAttempt.ContactAttemptDateTime.ConvertToFilemanDateTime(),
                _TranslateContactAttemptType(newcontactAttempt.ContactAttemptType),
                newcontactAttempt.Comments,
                DateTime.Now.ConvertToFilemanDateTime()
            };

            return parameters;
        }

        /// <summary>
        /// Inverse of the mapping used when reading attempts; NA or any other value becomes an
        /// empty string.
        /// </summary>
        private static string _TranslateContactAttemptType(ContactAttemptType contactAttemptType)
        {
            string contactAttemptTypeCode = string.Empty;

            // Each mapped type yields a one-letter code; for example, Email gives E and
            // SecureMessaging gives S.
            switch (contactAttemptType)
            {
                case ContactAttemptType.Call:
                    contactAttemptTypeCode = "C";
                    break;
                case ContactAttemptType.Text:
                    contactAttemptTypeCode = "T";
                    break;
                case ContactAttemptType.Letter:
                    contactAttemptTypeCode = "L";
                    break;
                case ContactAttemptType.Email:
                    contactAttemptTypeCode = "E";
                    break;
                case ContactAttemptType.SecureMessaging:
                    contactAttemptTypeCode = "S";
                    break;
            }

            return contactAttemptTypeCode;
        }
    }
}
