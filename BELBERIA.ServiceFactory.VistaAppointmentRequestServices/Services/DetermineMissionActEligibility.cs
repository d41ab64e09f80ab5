/*
 * Wraps one gateway call as a service. The request object is cast to its request data type and
 * passed unchanged to the gateway's mission act eligibility check, and the result is returned in a
 * success response tagged with the class name. An exception from either cast or from the call
 * becomes an error response that carries only the exception message.
 */
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AppointmentRequest.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentRequestServices.Services
{
    public class DetermineMissionActEligibility : BaseService
    {
        private readonly object _gateway;

        //********************************************************************************
        //* constructor
        //********************************************************************************
        public DetermineMissionActEligibility(object gateway)
        {
            _gateway = gateway;
            //Set the type of the request data object
            _requestDataType = typeof(DetermineMissionActEligibilityRequestData);

            // The roles list starts empty, and this class adds no role to it.
            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            try
            {
                DetermineMissionActEligibilityRequestData args = (DetermineMissionActEligibilityRequestData)request.RequestObject;
                // The gateway is stored as a plain object and cast only here. A gateway that does
                // not implement IVistaAppointmentRequestGateway throws at this point, and the
                // catch below turns that into an error response.
                IVistaAppointmentRequestGateway apptRequestGateway = (IVistaAppointmentRequestGateway)_gateway;
                return new ServiceSuccessResponse(GetType().Name, apptRequestGateway.DetermineMissionActEligibility(args));
            }
            catch (System.Exception e)
            {
                // Only e.Message is kept, so the exception type and stack trace are not passed
                // back.
                return new ServiceErrorResponse(GetType().Name, e.Message);
            }

        }


    }
}
