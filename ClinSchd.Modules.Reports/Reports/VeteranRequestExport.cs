/*
 * Declares a plain data holder for one exported row of the veteran report, with settable
 * properties and no behaviour of its own.
 */
namespace ClinSchd.Modules.Reports.Reports
{
    /// <summary>
    /// One row of the veteran report's export, in the grid's column order (the workbook's columns
    /// follow the property order).
    /// </summary>
    public class VeteranRequestExport
    {
        /// <summary>
        /// Inserting, removing or moving a property anywhere in this list shifts every later column
        /// of the exported workbook.
        /// </summary>
        public string AppointmentRequestType { get; set; }
        /// <summary>
        /// WaitTime is the only non-string column; every other value, dates included, is kept as
        /// text.
        /// </summary>
        public int WaitTime { get; set; }
        public string PatientName { get; set; }
        public string SSNFormatted { get; set; }
        public string PhoneContactAttempts { get; set; }
        public string LetterContactDate { get; set; }
        public string TextContactAttempts { get; set; }
        public string EmailContactAttempts { get; set; }
        public string SecureMessageContactAttempts { get; set; }
        public string Priority { get; set; }
        public string PidDate { get; set; }
        public string EnteredDate { get; set; }
        public string Requestor { get; set; }
        public string RequestedBy { get; set; }
        public string ClinicService { get; set; }
        public string Institution { get; set; }
        public string Comment { get; set; }
        public string PatientComment { get; set; }
    }
}
