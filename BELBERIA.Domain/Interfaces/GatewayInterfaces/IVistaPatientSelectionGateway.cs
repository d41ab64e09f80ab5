/*
 * Declares a VistA patient search, recall of the last patient keys, and an insurance check by
 * patient IEN.
 */
using BELBERIA.Domain.Entities.Patient;
using BELBERIA.Domain.Entities.Patient.Responses;
using BELBERIA.Domain.Entities.Validation;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IVistaPatientSelectionGateway
    {
        /// <summary>
        /// lastSub defaults to an empty string, so callers may omit it and pass only the search
        /// text and maxRows.
        /// </summary>
        VistaPatientSelectionResponse GetVistaPatients(string searchString, int maxRows, string lastSub="");
        VistaPatientKeys RecallVistaPatient();
        GetInsuranceValidationResponse GetInsuranceValidation(string patientIen);
    }
}
