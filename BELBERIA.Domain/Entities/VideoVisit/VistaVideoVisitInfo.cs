/*
 * Groups the data for making a video visit. A root object holds one info object, which bundles the
 * appointment, patient, provider and system parts. The appointment date-time and duration that the
 * create request reads come from VistaVideoVisitAppointmentInfo, a separate class with no JSON
 * attributes.
 */
using BELBERIA.Domain.Entities.Abstracts;
using Newtonsoft.Json;

namespace BELBERIA.Domain.Entities.VideoVisit
{
    public class VistaVideoVisitAppointmentInfo
    {
        public string AppointmentDateTime { get; set; }
        /// <summary>
        /// Kept as text; the create request passes it to int.Parse, so it must hold an integer such
        /// as "30".
        /// </summary>
        public string Duration { get; set; }
        public VistaVideoVisitAppointmentInfo(string appointmentDateTime, string duration)
        {
            AppointmentDateTime = appointmentDateTime;
            Duration = duration;
        }

    }
    [JsonObject("VVSMakeInfo")]
    public class VistaVideoVisitInfo
    {
        [JsonProperty("Appointment")]
        public VideoVisitAppointment Appointment { get; set; }
        [JsonProperty("Patient")]
        public VideoVisitPatient Patient { get; set; }
        [JsonProperty("Provider")]
        public VideoVisitProvider Provider { get; set; }
        [JsonProperty("SystemInfo")]
        public VideoVisitSystemInfo SystemInfo { get; set; }
        /// <summary>
        /// Has no JsonProperty attribute, unlike its sibling parts, and its type declares only a
        /// two-argument constructor.
        /// </summary>
        public VistaVideoVisitAppointmentInfo VistaVideoVisitAppointmentInfo { get; set; }
    }

    [JsonObject("Root")]
    public class VistaVideoVisitInfoBase : JsonErrorAbstract
    {
        [JsonProperty("VVSMakeInfo")]
        public VistaVideoVisitInfo VistaVideoVisitInfo { get; set; }
    }
}
