/*
 * Data shapes of the video visit service's JSON, written and read through the client's shared
 * serializer settings, which give property names in camelCase, give enums by their names and leave
 * out null values. An appointment nests patients and providers, each with an identifier, name,
 * location and contact details, and lists invitees. The cancel and notification requests are the
 * bodies of those two calls. Wrapper classes such as Patients and Providers add a level, so a
 * patient list travels as {"patients":{"patient":[...]}}.
 */
using System;
using System.Collections.Generic;

namespace BELBERIA.Data.WebServices.VideoVisitWebService
{
    public class Appointment
    {
        public string Id { get; set; }
        public string BookingNotes { get; set; }
        public DateTimeOffset DateTime { get; set; }
        /// <summary>
        /// Nullable, so it is left out of the JSON when unset; DateTime above is not nullable and
        /// is always written.
        /// </summary>
        public DateTimeOffset? DesiredDate { get; set; }
        public AppointmentKind AppointmentKind { get; set; }
        public int Duration { get; set; }
        public string SourceSystem { get; set; }
        public Patients Patients { get; set; }
        public Providers Providers { get; set; }
        /// <summary>
        /// Serialized as "invities", the name as spelled here; renaming the property changes the
        /// key that is sent and read.
        /// </summary>
        public List<Invitee> Invities { get; set; }
        public AppointmentType Type { get; set; }
        public SchedulingRequestType SchedulingRequestType { get; set; }
    }

    public class Patients
    {
        public List<Patient> Patient { get; set; }
    }

    public class Providers
    {
        public List<Provider> Provider { get; set; }
    }

    public class Patient
    {
        public PersonIdentifier Id { get; set; }
        public Location Location { get; set; }
        public PersonName Name { get; set; }
        /// <summary>
        /// A null value is left out rather than sent as false.
        /// </summary>
        public bool? HasMobileGFE { get; set; }
        public ContactInformation ContactInformation { get; set; }
        public List<Invitee> Invities { get; set; }
    }

    public class Provider
    {
        public PersonIdentifier Id { get; set; }
        public ContactInformation ContactInformation { get; set; }
        public PersonName Name { get; set; }
        public Location Location { get; set; }
        public VirtualMeetingRoom VirtualMeetingRoom { get; set; }
    }

    public class VirtualMeetingRoom
    {
        public string ShortUrl { get; set; }
    }

    public class PersonIdentifier
    {
        public string UniqueId { get; set; }
        public string AssigningAuthority { get; set; }
    }

    public class PersonName
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class ContactInformation
    {
        public string PreferredEmail { get; set; }
        public string AlternativeEmail { get; set; }
        public string Mobile { get; set; }
        public string TimeZone { get; set; }
    }

    public class Location
    {
        /// <summary>
        /// Serialized by name, as "VA" or "NonVA".
        /// </summary>
        public LocationType Type { get; set; }
        public Clinic Clinic { get; set; }
        public Facility Facility { get; set; }
    }

    public class Clinic
    {
        public string Ien { get; set; }
        public string Name { get; set; }
    }

    public class Facility
    {
        public string Name { get; set; }
        public string SiteCode { get; set; }
        public string TimeZone { get; set; }
    }

    public class Invitee
    {
        public PersonName Name { get; set; }
        public string Email { get; set; }
        public InviteType InviteType { get; set; }
    }

    public class CancelAppointmentRequest
    {
        public string Id { get; set; }
        public string SourceSystem { get; set; }
        /// <summary>
        /// The property name, not the class name, sets the key: "patientBookingStatuses".
        /// </summary>
        public PersonBookingStatuses PatientBookingStatuses { get; set; }
    }

    public class PersonBookingStatuses
    {
        public List<PersonBookingStatus> PersonBookingStatus { get; set; }
    }

    public class PersonBookingStatus
    {
        public PersonIdentifier Id { get; set; }
        public Status Status { get; set; }
    }

    public class Status
    {
        public StatusCode Code { get; set; }
    }

    public class NotificationContactSendRequest
    {
        public List<PersonAppointmentContact> PersonAppointmentContactList { get; set; }
        public string Id { get; set; }
    }

    public class PersonAppointmentContact
    {
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Icn { get; set; }
        public string TimeZone { get; set; }
    }

    /// <summary>
    /// StringEnumConverter writes these names as they stand, not camelCased, e.g.
    /// "PatientCancelled"; renaming a member changes what is sent.
    /// </summary>
    public enum StatusCode { Cancelled, PatientCancelled }

    public enum AppointmentKind { ADHOC }

    public enum AppointmentType { REGULAR }

    public enum SchedulingRequestType { OTHER_THAN_NEXT_AVAILABLE_PATIENT_REQUESTED }

    /// <summary>
    /// If a reply holds a location type name outside these members, reading it throws.
    /// </summary>
    public enum LocationType { NonVA, VA }

    public enum InviteType { CAREGIVER, STAFF }
}
