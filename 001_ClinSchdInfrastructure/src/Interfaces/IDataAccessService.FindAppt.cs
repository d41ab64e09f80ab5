using System;
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Infrastructure.Interfaces
{
    public partial interface IDataAccessService
    {
        /// <summary>The resource's slots from the start date through the end date.</summary>
        IList<CSlot> GetAppointmentSlots(string resourceId, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Books the request's patient into the resource at the given times. Returns "" and the new
        /// appointment's id when booked, else the server's message.
        /// </summary>
        string AddAppointment(SchdResource resource, AppointmentRequest request, DateTime startTime, DateTime endTime, out string appointmentId);
    }
}
