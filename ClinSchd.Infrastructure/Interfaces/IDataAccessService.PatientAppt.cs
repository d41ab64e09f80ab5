using System;
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Infrastructure.Interfaces
{
    /// <summary>
    /// The appointment dialog's calls (002): booking, editing, the clinic's slots for the overbook
    /// check and closing a wait-list entry once it is scheduled.
    /// </summary>
    public partial interface IDataAccessService
    {
        /// <summary>
        /// Books the appointment; returns its IEN, or an empty IEN with the server's refusal in
        /// error.
        /// </summary>
        string AddAppointment(AppointmentData appointment, string resourceId, string request, string eligibilityIen, out string error);
        /// <summary>Saves the appointment's note and length; returns the server's refusal, or "".</summary>
        string EditAppointment(AppointmentData appointment);
        IList<CSlot> GetAppointmentSlots(string resourceId, DateTime startDate, DateTime endDate);
        /// <summary>Closes a wait-list entry with the disposition; returns the server's message, or "".</summary>
        string WLClose(string requestIen, string disposition);
    }
}
