/*
 * Carries the patient, provider, resource and desired time that a new appointment request starts
 * from.
 */
using System;

namespace ClinSchd.Infrastructure.Models
{
    public class NewAppointmentRequestParams
    {
        public string PatientID { get; set; }
        public string PatientName { get; set; }
        public string ProviderIEN { get; set; }
        public string ResourceIEN { get; set; }
        public string ResourceName { get; set; }
        public DateTime DesiredDateTime { get; set; }
    }
}   
