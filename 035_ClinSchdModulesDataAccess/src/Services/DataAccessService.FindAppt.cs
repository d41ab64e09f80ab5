using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.DataAccess.Services
{
    /// <summary>
    /// The find-appointment screen's calls: a resource's open slots and the booking of one.
    /// </summary>
    public partial class DataAccessService
    {
        public IList<CSlot> GetAppointmentSlots(string resourceId, DateTime startDate, DateTime endDate)
        {
            return Table(Keys.RpcCalls.AppointmentSlotsAvailable, resourceId, startDate.ToShortDateString(), endDate.ToShortDateString())
                .Rows.Cast<DataRow>().Select(row => new CSlot
                {
                    Date = Date(Col(row, "STARTTIME"))?.Date,
                    StartTime = Date(Col(row, "STARTTIME")) ?? DateTime.MinValue,
                    EndTime = Date(Col(row, "ENDTIME")) ?? DateTime.MinValue,
                    SlotCount = Col(row, "SLOTS")
                }).ToList();
        }

        public string AddAppointment(SchdResource resource, AppointmentRequest request, DateTime startTime, DateTime endTime, out string appointmentId)
        {
            var table = Repository.callOVIDRPC(Keys.RpcCalls.AppAdd, new List<string>
            {
                startTime.ToString("M/d/yyyy@H:mm"), endTime.ToString("M/d/yyyy@H:mm"), request.Patient.IEN, resource.RESOURCEID,
                ((int)(endTime - startTime).TotalMinutes).ToString(), request.AppointmentRequestType, request.ApptRequestIen,
                request.DesiredApptDateShortString
            });
            appointmentId = string.Empty;
            if (table.Columns.Contains("RPCERRORTEXT"))
                return table.Rows[0]["RPCERRORTEXT"].ToString();
            if (table.Rows.Count == 0)
                return "The appointment was not booked.";
            appointmentId = Col(table.Rows[0], "APPOINTMENTID");
            return Col(table.Rows[0], "ERRORTEXT");
        }
    }
}
