/*
 * Fetches a patient's medication list by calling the ORQQPS LIST RPC on the shared repository. The
 * raw reply is turned into VistaMedication objects with VistaPatientMedicationMapper.
 */
namespace BELBERIA.Data.VistaRpc.Gateways
{
    using System;
    using System.Collections.Generic;
    using ClinSchd.Infrastructure.Models;
    using Domain.Entities.Medication;
    using Domain.Interfaces.GatewayInterfaces;

    using Mappers;

    public class VistaMedicationGateway : IVistaMedicationGateway
    {
        private readonly OVIDDataTableRepository _adt;

        public VistaMedicationGateway() { _adt = OVIDDataTableRepository.Instance; }

        public IEnumerable<VistaMedication> GetListAllPatientMedications(string requestDataPatientDFN,
                                                                    DateTime? beginDateTime, DateTime? endDateTime)
        {
           
            // Nullable DateTime.ToString gives an empty string when there is no value. Otherwise
            // it uses the current culture's date and time format.
            var parameters = new List<string>
            {
                requestDataPatientDFN, beginDateTime.ToString(), endDateTime.ToString()
            };

            var results = _adt.CallVistaRpc("ORQQPS LIST", parameters, false);
            // A null reply returns an empty list and never reaches the mapper.
            if (results == null)
            {
                return new List<VistaMedication>();
            }
            var responseObjectsUnmapped =
                VistaPatientMedicationMapper
                        .MapVistaPatientMedicationRpc(results);
            return responseObjectsUnmapped;
        }
    }
}
