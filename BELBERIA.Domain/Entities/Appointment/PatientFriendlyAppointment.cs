/*
 * Shapes a JSON appointment list. The root reads the "APPTLIST" array, and each entry maps
 * "AppointDateTime" onto AppointmentDateTime, with clinic and time zone kept as raw strings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BELBERIA.Domain.Entities.Appointment
{
    public class PatientFriendlyAppointment
    {
        [JsonProperty("AppointDateTime")]
        public string AppointmentDateTime { get; set; }
        [JsonProperty("Clinic")]
        public string Clinic { get; set; }
        [JsonProperty("TimeZone")]
        public string TimeZone { get; set; }
    }

    [JsonObject("Root")]
    public class PatientFriendlyAppointmentRoot
    {
        [JsonProperty("APPTLIST")]
        public List<PatientFriendlyAppointment> PatientFriendlyAppointmentList { get; set; }
    }
}
