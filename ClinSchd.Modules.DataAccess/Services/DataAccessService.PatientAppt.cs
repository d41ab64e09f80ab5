/*
 * Sends appointment calls to the server: it adds and edits appointments, reads a resource's slots
 * and closes wait-list requests. Add and edit each read only the first row of the reply, and add
 * reports a refusal through its out parameter instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.DataAccess.Services
{
    public partial class DataAccessService
    {
        private const string EditAppointmentRpc = "SDEC EDITAPPT";
        private const string WaitListCloseRpc = "SDEC WLCLOSE";
        private const string AppointmentTimeFormat = "M/d/yyyy@H:mm";

        /// <summary>
        /// Sends, in order: start, end, patient, resource, length, note, walk-in flag, the request
        /// ("TYPE|IEN", the type as its letter), appointment type, eligibility and overbook flag.
        /// The reply's row holds APPOINTMENTID, or ERRORID with the refusal.
        /// </summary>
        public string AddAppointment(AppointmentData appointment, string resourceId, string request, string eligibilityIen, out string error)
        {
            // A null note goes as an empty string. Only the exact command "WalkIn Appointment"
            // sends the walk-in flag "1"; any other command sends "0".
            var row = Table(Keys.RpcCalls.AppAdd,
                appointment.StartTime.ToString(AppointmentTimeFormat),
                appointment.EndTime.ToString(AppointmentTimeFormat),
                appointment.PatientId,
                resourceId,
                appointment.Duration,
                appointment.Note ?? string.Empty,
                appointment.AppointmentCommand == "WalkIn Appointment" ? "1" : "0",
                request,
                appointment.AppointmentTypeIen,
                eligibilityIen,
                appointment.IsOverbook ? "1" : "0").Rows.Cast<DataRow>().FirstOrDefault();

            // With no row, error gets a fixed message; otherwise it gets ERRORID, which is empty
            // when the server accepted the appointment.
            error = row == null ? "The server returned no appointment." : Col(row, "ERRORID");
            // An empty result comes back both on a refusal and with no reply, so callers tell the
            // two apart by checking error.
            return row == null || error != string.Empty ? string.Empty : Col(row, "APPOINTMENTID");
        }

        public string EditAppointment(AppointmentData appointment)
        {
            var row = Table(EditAppointmentRpc, appointment.AppointmentID, appointment.Note ?? string.Empty, appointment.Duration)
                .Rows.Cast<DataRow>().FirstOrDefault();
            // An empty answer comes back both when ERRORID is empty and when the reply has no row.
            return row == null ? string.Empty : Col(row, "ERRORID");
        }

        /// <summary>
        /// The resource's slots between the dates (FileMan dates): START_TIME, END_TIME and SLOTS,
        /// the slot's availability code.
        /// </summary>
        public IList<CSlot> GetAppointmentSlots(string resourceId, DateTime startDate, DateTime endDate)
        {
            // Both bounds go as FileMan dates, and SLOTS stays as text.
            return Table(Keys.RpcCalls.AppointmentSlotsAvailable, resourceId, startDate.ConvertToFilemanDateTime(), endDate.ConvertToFilemanDateTime())
                .Rows.Cast<DataRow>().Select(row => new CSlot
                {
                    StartTime = Col(row, "START_TIME").ConvertFromFilemanDateTime(),
                    EndTime = Col(row, "END_TIME").ConvertFromFilemanDateTime(),
                    SlotCount = Col(row, "SLOTS")
                }).ToList();
        }

        public string WLClose(string requestIen, string disposition)
        {
            // The request IEN is sent first, then the disposition.
            return Result(WaitListCloseRpc, new List<string> { requestIen, disposition });
        }
    }
}
