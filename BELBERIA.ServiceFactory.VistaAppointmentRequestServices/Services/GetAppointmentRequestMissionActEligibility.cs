/*
 * Passes the typed request data to the gateway's appointment request mission act eligibility
 * lookup and returns the gateway's answer in a success response tagged with the class name. A
 * failure in either cast or in the gateway call is caught and reported as an error response
 * holding the exception message.
 */
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AppointmentRequest.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentRequestServices.Services
{
    public class GetAppointmentRequestMissionActEligibility : BaseService
    {
        private readonly object _gateway;

        //********************************************************************************
        //* Constructor
        //********************************************************************************
        public GetAppointmentRequestMissionActEligibility(object gateway)
        {
            _gateway = gateway;
            //Set the type of the request data object
            _requestDataType = typeof(GetAppointmentRequestMissionActEligibilityRequestData);

            // The roles list starts empty, and this class adds nothing to it.
            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            try
            {
                var args = (GetAppointmentRequestMissionActEligibilityRequestData)request.RequestObject;
                // The cast to IVistaAppointmentRequestGateway sits inside the try, so a wrong
                // gateway type yields an error response.
                var apptRequestGateway = (IVistaAppointmentRequestGateway)_gateway;
                return new ServiceSuccessResponse(GetType().Name, apptRequestGateway.GetAppointmentRequestMissionActEligibility(args));
            }
            catch (System.Exception e)
            {
                return new ServiceErrorResponse(GetType().Name, e.Message);
            }

        }

    }
}
