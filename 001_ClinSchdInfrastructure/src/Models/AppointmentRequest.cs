using System;
using ClinSchd.Infrastructure.Interfaces;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A request for an appointment (wait list, recall, consult or appointment request).
    /// </summary>
    public class AppointmentRequest
    {
        protected readonly IDataAccessService DataAccessService;

        public AppointmentRequest(IDataAccessService dataAccessService)
        {
            DataAccessService = dataAccessService;
        }

        public string AppointmentRequestType { get; set; }
        public string ApptRequestIen { get; set; }
        public string RequestManagmentIen { get; set; }
        public int PtCSchRequestIen { get; set; }
        public int ConsultationRequestIen { get; set; }
        public string ClinicIen { get; set; }
        public Patient Patient { get; set; }
        public DateTime? DesiredApptDate { get; set; }
        public ServiceSpecialty ServiceSpecialty { get; set; }
        public PatientContact PatientContact { get; set; }
    }
}
