namespace ClinSchd.Infrastructure.Models
{
    public class SchdAppointment
    {
        public string APPOINTMENTID { get; set; }
        public Patient Patient { get; set; }
        public string ClinicIen { get; set; }
        public string DesiredAppointmentDate { get; set; }
        public string APPTREQTYPE_REQTYPE { get; set; }
    }
}
