/*
 * Plain data holders for a request and the appointments linked to it.
 */
using System.Collections.Generic;

namespace ClinSchd.Infrastructure.Models
{
    public class CompAndPensionRequest
    {
        public string ReqIen { get; set; }
        public string Ien { get; set; }
        public string Name { get; set; }
        public string Date { get; set; }
        public bool Exists { get; set; }
        /// <summary>
        /// A public field rather than a property; nothing here keeps it in step with
        /// AppointmentLinksString.
        /// </summary>
        public IList<CompAndPensionRequestAppointmentLink> AppointmentLinks;
        public string AppointmentLinksString { get; set; }
    }
    public class CompAndPensionRequestAppointmentLink
    {
        public string LinkId { get; set; }
        public string InitialAppointment { get; set; }
        public string ClockStopAppointment { get; set; }
        public string CurrentAppointment { get; set; }
        public string ClinicName { get; set; }
    }
}
