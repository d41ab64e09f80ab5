/*
 * Passes a request's patient IEN to the gateway's insurance validation call. The result is wrapped
 * in a success response, and any exception's message in an error response, each tagged with the
 * class name.
 */
using System;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.Patient.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaPatientSelectionServices.Services
{
    public class GetInsuranceValidation : BaseService
    {
        private readonly object _gateway;

        public GetInsuranceValidation(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetInsuranceValidationRequestData);
            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (GetInsuranceValidationRequestData)request.RequestObject;
            // Returns null instead of a response when the request data's string form is null or
            // empty.
            if (string.IsNullOrEmpty(data.ToString()))
            {
                return null;
            }
            try
            {
                // The gateway is held untyped, so this cast fails if it lacks the gateway
                // interface, and that failure also becomes an error response.
                var gateway = (IVistaPatientSelectionGateway)_gateway;
                return new ServiceSuccessResponse(GetType().Name, gateway.GetInsuranceValidation(data.PatientIen));
            }
            catch (Exception exception)
            {
                return new ServiceErrorResponse(GetType().Name, exception.Message);
            }
        }
    }
}
