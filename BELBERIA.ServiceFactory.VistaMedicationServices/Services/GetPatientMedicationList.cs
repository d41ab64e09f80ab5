using System;
using System.Collections.Generic;
using BELBERIA.Domain.Entities.Medication.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;
using BELBERIA.Domain.BaseClasses;

namespace BELBERIA.ServiceFactory.VistaMedicationServices.Services
{
    public class GetPatientMedicationList : BaseService
    {

        private readonly object _gateway;

        public GetPatientMedicationList(object gateway)
        {
            this._gateway = gateway;
            this._requestDataType = typeof(GetPatientMedicationRequestData);

            // An empty role list is set here.
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var Request = (GetPatientMedicationRequestData)request.RequestObject;
           
            try
            {
                var gateway = (IVistaMedicationGateway)_gateway;
                // The gateway must implement IVistaMedicationGateway; otherwise the cast throws
                // and is caught below, then rethrown.
                return new ServiceSuccessResponse(GetType().Name, gateway.GetListAllPatientMedications(Request.PatientDFN, Request.BeginDateTime, Request.EndDateTime));
            }
            catch (Exception ex) {
                // Any failure is written to the console and then rethrown to the caller.
                Console.Write("{0}", ex.Message);
                throw;
            }
        }
    }
}
