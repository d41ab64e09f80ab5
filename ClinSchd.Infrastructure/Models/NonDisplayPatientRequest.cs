/*
 * Holds one patient request row with every field, dates included, kept as a string, so any parsing
 * or date checks happen wherever the row is consumed.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class NonDisplayPatientRequest
    {
        public string PatientName         { get; set; }
        public string PatientIen          { get; set; }
        public string WlSpecificClinic    { get; set; }
        public string OriginatingUserName { get; set; }
        public string OriginatingUserIen  { get; set; }
        public string OriginationDate     { get; set; }
        public string DateTimeEntered     { get; set; }
        public string DesiredDate         { get; set; }
        public string CurrentStatus       { get; set; }
    }
}
