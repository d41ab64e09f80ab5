/*
 * Pairs a list of appointment requests with a list of error messages, so one result can carry both
 * data and failures.
 */
using ClinSchd.Infrastructure.Models;
using System.Collections.Generic;

namespace ClinSchd.Infrastructure.Models
{
    public class AllAppointmentRequestsResponse
    {
        public List<AppointmentRequest> AppointmentRequests;
        public List<string> Errors;
        /// <summary>
        /// Both lists start empty rather than null, so they can be added to or iterated right after
        /// construction.
        /// </summary>
        public AllAppointmentRequestsResponse()
        {
            AppointmentRequests = new List<AppointmentRequest>();
            Errors = new List<string>();
        }
    }
}
