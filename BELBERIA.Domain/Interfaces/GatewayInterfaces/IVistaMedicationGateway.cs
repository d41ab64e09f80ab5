/*
 * Declares one read of a patient's VistA medications by DFN. Both DateTime bounds are nullable, so
 * a caller may pass null for either.
 */
using System;
using System.Collections.Generic;
using BELBERIA.Domain.Entities.Medication;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IVistaMedicationGateway
    {
        IEnumerable<VistaMedication> GetListAllPatientMedications(string requestDataPatientDFN, DateTime? beginDateTime, DateTime? endDateTime);
    }
}
