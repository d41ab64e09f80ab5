/*
 * Fetches one removed appointment record through the gateway and flags any result count other than
 * one. execute passes the request's IEN to the gateway, then marks InvalidReturnCount and adds a
 * parsing error when zero or several records were parsed, unless the gateway reported a root
 * error; the result is wrapped in a success response either way.
 */
namespace BELBERIA.ServiceFactory.VistaPtCSchAppointmentServices.Services
{
    using BELBERIA.Domain.Entities.PtCSchAppointment;
    using BELBERIA.Domain.Entities.PtCSchAppointment.Requests;
    using BELBERIA.Domain.Entities.ServiceRequest;
    using BELBERIA.Domain.Entities.Validation;
    using BELBERIA.Domain.Interfaces;
    using BELBERIA.Domain.Interfaces.GatewayInterfaces;
    
    /// <summary>
    /// Uses the gateway interface to retrieve one removed patient cancellation
    ///   or scheduled appointment specified by patient DFN.
    /// </summary>
    /// <remarks>
    /// This service requires an IEN.
    /// </remarks>
    public class GetRemovedPtCSchAppointmentByDFN : Domain.BaseClasses.BaseService
    {
        /// <summary>
        /// Cast to IVistaPtCSchAppointmentGateway in execute; a gateway of another type makes that
        /// cast throw.
        /// </summary>
        private readonly object _gateway;

        /// <summary>
        /// Constructor
        /// </summary>
        public GetRemovedPtCSchAppointmentByDFN(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetPtCSchAppointmentsRequest);
            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Executes the request.
        /// </summary>
        protected override IServiceResponse execute(IServiceRequest request)
        {
            
            var theRequest = (GetPtCSchAppointmentsRequest)request.RequestObject;

            // A null or empty IEN returns null without calling the gateway.
            if (string.IsNullOrEmpty(theRequest.IEN))
                return null;

            var theGateway = (IVistaPtCSchAppointmentGateway)_gateway;

            var theResponse = theGateway.GetRemovedPtCSchAppointmentByDFN(theRequest.IEN);

            if (theResponse != null && theResponse.ParsedObjects != null)
            {
                var theAppointments = theResponse.ParsedObjects;

                // A root error skips both count checks, so no count message is added on top of the
                // gateway's own error.
                if (theAppointments.Count > 1 && !theResponse.RootError)
                {
                    theResponse.InvalidReturnCount = true;
                    theResponse.ParsingErrors.Add("More than one appointment request was returned.\nOnly the first record will be used.");
                }
                else if (theAppointments.Count == 0 && !theResponse.RootError)
                {
                    theResponse.InvalidReturnCount = true;
                    theResponse.ParsingErrors.Add("The appointment request could not be found");
                }
            }

            // Wrapped as a success even when flagged or null, so callers must check
            // InvalidReturnCount and ParsingErrors.
            var theServiceResponse = new ServiceSuccessResponse(GetType().Name, theResponse);

            return theServiceResponse;
        }
    }
}
