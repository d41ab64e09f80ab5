/*
 * Fetches consult appointment requests through two JSON RPCs: all requests for a patient, or one
 * request by its own id. Each method passes a single string parameter to ValidatedDeserializer.
 * The JsonParseResults are returned unchanged, so any parse or validation outcome reaches the
 * caller inside that object rather than as an exception thrown here.
 */
namespace BELBERIA.Data.VistaRpc.Gateways
{
    using System.Collections.Generic;
    using ClinSchd.Infrastructure.Models;
    using Domain.Entities.AppointmentRequest;
    using Domain.Entities.Validation;
    using Domain.Interfaces.GatewayInterfaces;
    using Util;

    public class VistaConsultGateway : IVistaConsultGateway
    {
        private readonly OVIDDataTableRepository _adt;

        public VistaConsultGateway() { _adt = OVIDDataTableRepository.Instance; }

        public JsonParseResults<VistaConsultRequest> GetAllConsultAppointmentRequestsByPatientIen(string patientIen)
        {
            var parameters = new List<string> { patientIen };
            var results =
                ValidatedDeserializer
                        .CallVistaRpcJson<VistaConsultRequest>(
                                "SDEC GET PATIENT CONSULTS JSON", parameters);
            return results;

        }

        /// <summary>
        /// Follows the same path as the patient-level lookup, but it is keyed by one request id and
        /// calls the singular "CONSULT" RPC.
        /// </summary>
        public JsonParseResults<VistaConsultRequest> GetSingleConsultAppointmentReqByAppointmentReqIen(
                string appointmentRequestIen)
        {
            var parameters = new List<string> { appointmentRequestIen };
            var results =
                ValidatedDeserializer
                        .CallVistaRpcJson<VistaConsultRequest>(
                                "SDEC GET PATIENT CONSULT JSON", parameters);
            return results;
        }

    }
}
