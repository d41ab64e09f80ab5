/*
 * Saves, reads and deletes the video visit appointment ID that VistA stores against a patient, a
 * clinic or resource, and an appointment time. Each method converts the date with
 * ConvertToExternalDateTimeFormat(true, false) and calls a string RPC. It throws RPCException
 * carrying the raw reply when that reply contains "-1" anywhere.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using System;
using System.Collections.Generic;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.Data.VistaRpc.Gateways
{
    public class VistaVideoVisitAppointmentGateway : IVistaVideoVisitAppointmentGateway
    {
        private OVIDDataTableRepository _adt;
        public VistaVideoVisitAppointmentGateway()
        {
            _adt = OVIDDataTableRepository.Instance;
        }

        public string SaveVideoVisitAppointmentId(string patientIen, string clinicIen, DateTime appointmentDate, string videoVisitAppointmentId)
        {
            var parms = new List<string>() { patientIen, clinicIen, appointmentDate.ConvertToExternalDateTimeFormat(true, false), videoVisitAppointmentId};
            var result = _adt.CallVistaRpcString("SDEC VVS SAVE ID", parms, false);
            if (result.Contains("-1"))
            {
                throw new RPCException(result);
            }
            return result;
        }

        public string GetVideoVisitAppointmentId(string patientIen, string resourceId, DateTime appointmentDate)
        {
            var parms = new List<string>() { patientIen, resourceId, appointmentDate.ConvertToExternalDateTimeFormat(true, false) };
            var result = _adt.CallVistaRpcString("SDEC VVS GET ID", parms, false);
            // A returned GUID can contain "-1" as a substring, for example "3f2a9c1e-1b7d-...", so
            // here the reply counts as an error only when it also fails to parse as a GUID; save
            // and delete have no such exemption.
            if (result.Contains("-1") && !Guid.TryParse(result, out Guid _))
            {
                throw new RPCException(result);
            }
            return result;
        }

        public string DeleteVideoVisitAppointmentId(string patientIen, string resourceId, DateTime appointmentDate)
        {
            var parms = new List<string>() { patientIen, resourceId, appointmentDate.ConvertToExternalDateTimeFormat(true, false) };
            var result = _adt.CallVistaRpcString("SDEC VVS DELETE ID", parms, false);
            if (result.Contains("-1"))
            {
                throw new RPCException(result);
            }
            return result;
        }
    }
}
