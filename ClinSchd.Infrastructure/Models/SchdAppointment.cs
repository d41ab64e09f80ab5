/*
 * Carries one scheduled appointment's server fields as strings, with its patient and request as
 * objects. CanCancel reads the CHECKOUT, NOSHOW and CANCELLED flags.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class SchdAppointment
    {
        public string APPOINTMENTID { get; set; }
        public Patient Patient { get; set; }
        public string ClinicIen { get; set; }
        public string DesiredAppointmentDate { get; set; }
        public string APPTREQTYPE_REQTYPE { get; set; }
        public string APPTREQTYPE_REQIEN { get; set; }
        public string PATIENTID { get; set; }
        public string PATIENTNAME { get; set; }
        /// <summary>
        /// For CanCancel this must be null or empty.
        /// </summary>
        public string CHECKOUT { get; set; }
        /// <summary>
        /// CanCancel needs exactly "0" here and in CANCELLED, so a null or empty flag makes the
        /// appointment not cancellable.
        /// </summary>
        public string NOSHOW { get; set; }
        public string CANCELLED { get; set; }
        public string ELIGIBILITY { get; set; }
        public string MRTCParentRequestIEN { get; set; }
        public AppointmentRequest AppointmentRequest { get; set; }

        /// <summary>
        /// Not checked out, not a no-show and not cancelled ("0" flags).
        /// </summary>
        public bool CanCancel => string.IsNullOrEmpty(CHECKOUT) && NOSHOW == "0" && CANCELLED == "0";
    }
}
