/*
 * Fetches appointment requests for one request IEN through the gateway and checks that exactly one
 * came back. A wrong count is recorded on the parse result as a flag plus a message, not as a
 * failure. Whenever execute returns, the result goes back in a success response. There is no
 * try/catch, so exceptions from the casts or the gateway leave execute rather than becoming an
 * error response.
 */
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.AppointmentRequest;
using BELBERIA.Domain.Entities.AppointmentRequest.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.Validation;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentRequestServices.Services
{
    public class GetAppointmentRequestByApptIen : BaseService
    {
        private readonly object _gateway;

        //********************************************************************************
        //* Constructor
        //********************************************************************************
        public GetAppointmentRequestByApptIen(object gateway)
        {
            _gateway = gateway;
            //Set the type of the request data object
            _requestDataType = typeof(GetAppointmentRequestByApptIenRequestData);

            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            GetAppointmentRequestByApptIenRequestData args = (GetAppointmentRequestByApptIenRequestData)request.RequestObject;
            IVistaAppointmentRequestGateway apptGateway = (IVistaAppointmentRequestGateway)_gateway;
            JsonParseResults<VistaAppointmentRequest> result = apptGateway.GetAppointmentRequestByApptIen(args.AppointmentRequestIen);
            // A null result or null ParsedObjects skips the count check, and the result is still
            // returned as a success.
            if (result != null && result.ParsedObjects != null)
            {
                var apptRequests = result.ParsedObjects;
                // Counts are judged only when RootError is false. Example: with 2 records and no
                // root error, InvalidReturnCount becomes true and the "more than one" message is
                // added, but both records stay in ParsedObjects.
                if (apptRequests.Count > 1 && !result.RootError)
                {
                    result.InvalidReturnCount = true;
                    result.ParsingErrors.Add($"More than one appointment request was returned.\nOnly the first record will be used.");
                }
                else if (apptRequests.Count == 0 && !result.RootError)
                {
                    // Zero records with no root error is flagged the same way, with a not-found
                    // message.
                    result.InvalidReturnCount = true;
                    result.ParsingErrors.Add($"The appointment request could not be found");
                }
            }
            return new ServiceSuccessResponse(GetType().Name, result);
        }

    }
}
