/*
 * Looks up patients in VistA through three RPCs and turns the replies into domain responses.
 * Patient search reads a data table and hands it to VistaPatientSelectionMapper. Recall passes the
 * raw values to VistaPatientRecallMapper, and insurance verification deserializes JSON directly.
 * Each method returns an empty response object rather than null when the RPC gives nothing back.
 */
using ClinSchd.Infrastructure.Models;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using BELBERIA.Data.VistaRpc.Mappers;
using BELBERIA.Data.VistaRpc.Util;
using BELBERIA.Domain.Entities.Abstracts;
using BELBERIA.Domain.Entities.Patient;
using BELBERIA.Domain.Entities.Patient.Responses;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.Data.VistaRpc.Gateways
{
    public class VistaPatientSelectionGateway : IVistaPatientSelectionGateway
    {
        private OVIDDataTableRepository _adt;
        public VistaPatientSelectionGateway()
        {
            _adt = OVIDDataTableRepository.Instance;
        }

        public VistaPatientSelectionResponse GetVistaPatients(string searchString, int maxRows, string lastSub = "")
        {
            // maxRows is formatted with the invariant culture so the RPC receives plain digits
            // whatever the thread culture is; lastSub defaults to an empty string and is sent as
            // the third argument.
            var patientTable = _adt.callOVIDRPC("SDEC GET PATIENT DEMOG", new List<string> { searchString, maxRows.ToString(System.Globalization.CultureInfo.InvariantCulture), lastSub });
            if (patientTable.Rows.Count == 0)
            {
                // An empty table skips the mapper and reports that every record has been shown.
                return new VistaPatientSelectionResponse { AllRecordsDisplayed = true, VistaPatientSelections = new List<VistaPatientSelection>() };
            }
            return VistaPatientSelectionMapper.MapVistaPatientSelectionRpc(patientTable, json:false, searchString);
        }

        public VistaPatientKeys RecallVistaPatient()
        {
            // Called with no arguments; a null reply yields an empty VistaPatientKeys instead of
            // reaching the mapper.
            var values = _adt.CallVistaRpc("ORWPT TOP", new List<string>(), false);
            if (values == null)
            {
                return new VistaPatientKeys();
            }
            return VistaPatientRecallMapper.MapVistaPatientRecallRpc(values);
        }

        public GetInsuranceValidationResponse GetInsuranceValidation(string patientIen)
        {
            var parms = new List<string>()
            {
                patientIen
            };
            var vistaResult = _adt.CallVistaRpcJson("SDES GET INSURANCE VERIFY REQ", parms, false);
            var result = vistaResult.ToObject<GetInsuranceValidationResponseRoot>();
            if (result?.Errors != null) throw new System.Exception(string.Join("\n", result.Errors));
            // Only IsValidated is copied out of the nested InsuranceValidation object.
            return result == null ? new GetInsuranceValidationResponse() : new GetInsuranceValidationResponse { IsValidated = result.InsuranceValidation.IsValidated };
        }
    }
}
