/*
 * Fetches appointment requests and Mission Act eligibility from VistA by calling named RPCs. The
 * three request lookups build a string parameter list and pass it to
 * ValidatedDeserializer.CallVistaRpcJson, returning its parse results unchanged. The two
 * eligibility methods instead call the repository held in _adt and convert the JSON reply to
 * DetermineMissionActEligibilityResponse. They raise any reported errors as an exception and fall
 * back to an empty response when nothing was deserialized. Each parameter list is built in a fixed
 * order, including placeholder null slots, so its entries must not be reordered.
 */
using ClinSchd.Infrastructure.Models;
using System;
using System.Collections.Generic;
using BELBERIA.Data.VistaRpc.Util;
using BELBERIA.Domain.Entities.AppointmentRequest;
using BELBERIA.Domain.Entities.AppointmentRequest.Requests;
using BELBERIA.Domain.Entities.AppointmentRequest.Responses;
using BELBERIA.Domain.Entities.Validation;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.Data.VistaRpc.Gateways
{
    public class VistaAppointmentRequestGateway : IVistaAppointmentRequestGateway
    {
        /// <summary>
        /// Repository taken from OVIDDataTableRepository.Instance at construction; only the two
        /// eligibility methods use it.
        /// </summary>
        private OVIDDataTableRepository _adt;
        public VistaAppointmentRequestGateway()
        {
            _adt = OVIDDataTableRepository.Instance;
        }

        public JsonParseResults<VistaAppointmentRequest> GetAppointmentRequests(string patientIEN)
        {
            var parms = new List<string>() { patientIEN };
            var appointmentSlot = ValidatedDeserializer.CallVistaRpcJson<VistaAppointmentRequest>("SDEC GET PATIENT APPT REQ JSON", parms);
            return appointmentSlot;
        }

        public JsonParseResults<VistaAppointmentRequest> GetAppointmentRequestByApptIen(string apptIen)
        {
            var parms = new List<string>() { apptIen };
            var appointmentSlot = ValidatedDeserializer.CallVistaRpcJson<VistaAppointmentRequest>("SDEC GET APPT REQ BY IEN JSON", parms);
            return appointmentSlot;
        }

        public JsonParseResults<VistaAppointmentRequest> GetVeteranAppointmentRequests()
        {
            // The list stays empty, so the RPC is called with no arguments.
            var parms = new List<string>();

            var appointmentRequest = ValidatedDeserializer.CallVistaRpcJson<VistaAppointmentRequest>("SDEC GET REQ BY TYPE VET JSON", parms);
            return appointmentRequest;
        }

        public DetermineMissionActEligibilityResponse GetAppointmentRequestMissionActEligibility(GetAppointmentRequestMissionActEligibilityRequestData requestData)
        {
            // Null-conditional reads let a null requestData produce a list of nulls instead of a
            // NullReferenceException; the fourth slot is always sent as null.
            var parms = new List<string>()
            {
                requestData?.AppointmentRequestIen,
                requestData?.Pid,
                requestData?.AppointmentType,
                null,
                requestData?.AppointmentDate,
                requestData?.ClinicIen
            };
            var vistaResult = _adt.CallVistaRpcJson("SDES GET MISSION ACT ELIG", parms, false);
            var schedulingMissionActEligibilityResponse = vistaResult.ToObject<DetermineMissionActEligibilityResponse>();
            // Any non-null Errors value throws, with its entries joined by newlines, before the
            // null fallback below is reached.
            if (schedulingMissionActEligibilityResponse?.Errors != null) throw new Exception(string.Join("\n", schedulingMissionActEligibilityResponse.Errors));
            // When the JSON converts to null, callers still get an object: eligibility Code 0, an
            // empty Message and an empty availability list.
            return schedulingMissionActEligibilityResponse ?? new DetermineMissionActEligibilityResponse() { MissionActEligibility = new MissionActEligibility() { Code = 0, Message = string.Empty }, MissionActAvailabilities = new List<MissionActAvailability>() };
        }

        public DetermineMissionActEligibilityResponse DetermineMissionActEligibility(DetermineMissionActEligibilityRequestData requestData)
        {
            // Same pattern as above, but it starts with the entered date instead of a request IEN,
            // and the null slot comes last.
            var parms = new List<string>()
            {
                requestData?.EnteredDate,
                requestData?.Pid,
                requestData?.AppointmentDate,
                requestData?.ClinicIen,
                null
            };
            var vistaResult = _adt.CallVistaRpcJson("SDES GET MISSION ACT ELIG FEDT", parms, false);
            var schedulingMissionActEligibilityResponse = vistaResult.ToObject<DetermineMissionActEligibilityResponse>();
            if (schedulingMissionActEligibilityResponse?.Errors != null) throw new Exception(string.Join("\n", schedulingMissionActEligibilityResponse.Errors));
            return schedulingMissionActEligibilityResponse ?? new DetermineMissionActEligibilityResponse() { MissionActEligibility = new MissionActEligibility() { Code = 0, Message = string.Empty }, MissionActAvailabilities = new List<MissionActAvailability>() };
        }
    }
}
