/*
 * Looks up VistaPtCSchAppointmentInfo entries through three JSON RPCs: all entries for an IEN, a
 * single entry by IEN, and removed entries by DFN. Each method passes one string parameter to
 * ValidatedDeserializer and returns its JsonParseResults unchanged. Parse and validation results
 * therefore reach callers inside that object rather than as exceptions thrown here.
 */
namespace BELBERIA.Data.VistaRpc.Gateways
{
    using ClinSchd.Infrastructure.Models;
    using Domain.Entities.PtCSchAppointment;
    using Domain.Entities.Validation;
    using Domain.Interfaces.GatewayInterfaces;
    using Util;
    using System.Collections.Generic;

    public class VistaPtCSchAppointmentGateway : IVistaPtCSchAppointmentGateway
    {
        private readonly OVIDDataTableRepository _adt;

        public VistaPtCSchAppointmentGateway() { _adt = OVIDDataTableRepository.Instance; }

        public JsonParseResults<VistaPtCSchAppointmentInfo> GetAllPtCSchAppointmentsByIEN(string IEN)
        {
            var parameters = new List<string> { IEN };
            var results =
                ValidatedDeserializer
                        .CallVistaRpcJson<VistaPtCSchAppointmentInfo>(
                                "SDEC GET PATIENT RECALLS JSON", parameters);
            return results;
        }

        public JsonParseResults<VistaPtCSchAppointmentInfo> GetSinglePtCSchAppointmentByIEN(string IEN)
        {
            var parameters = new List<string> { IEN };
            var results =
                ValidatedDeserializer
                        .CallVistaRpcJson<VistaPtCSchAppointmentInfo>(
                                "SDEC GET RECALL BY IEN JSON", parameters);
            return results;            
        }

        /// <summary>
        /// Keyed by DFN rather than IEN, and calls the RPC for removed entries. It returns the same
        /// result type as the other two methods, so callers can handle all three alike.
        /// </summary>
        public JsonParseResults<VistaPtCSchAppointmentInfo> GetRemovedPtCSchAppointmentByDFN(string DFN)
        {
            var parameters = new List<string> { DFN };
            var results =
                ValidatedDeserializer
                        .CallVistaRpcJson<VistaPtCSchAppointmentInfo>(
                                "SDEC GET RECALLRMV BY DFN JSON", parameters);
            return results;
        }
    }
}
