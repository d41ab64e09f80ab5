namespace BELBERIA.ServiceFactory.VistaPtCSchAppointmentServices.Services
{
    using System.Collections.Generic;
    using BELBERIA.Domain.Entities.PtCSchAppointment.Requests;
    using BELBERIA.Domain.Entities.ServiceRequest;
    using BELBERIA.Domain.Interfaces;

    using BELBERIA.Domain.Interfaces.GatewayInterfaces;
    /// <summary>
    /// Get a single patient cancellation and scheduling appointment.
    /// </summary>
    /// <remarks>
    /// Requests a single patient cancellation and scheduling appointment object from VistA
    /// using the data access interface (IVistaPtCSchAppointmentGateway).
    ///
    /// This request requires an IEN.
    /// </remarks>
    public class GetSinglePtCSchAppointmentByIEN : Domain.BaseClasses.BaseService
    {

        private readonly object _gateway;

        /// <summary>
        /// Constructs the GetSinglePtCSchAppointmentByIEN object.
        /// </summary>
        public GetSinglePtCSchAppointmentByIEN(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetPtCSchAppointmentsRequest);
            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Executes the request. It populates an IServiceResponse object.
        /// </summary>
        protected override IServiceResponse execute(IServiceRequest request)
        {
            var theRequest = (GetPtCSchAppointmentsRequest)request.RequestObject;

            // A missing IEN yields null instead of a response, so callers must handle a null
            // result.
            if (string.IsNullOrEmpty(theRequest.IEN))
                return null;

            var theGateway = (IVistaPtCSchAppointmentGateway)_gateway;

            var theResult = theGateway.GetSinglePtCSchAppointmentByIEN(theRequest.IEN);

            // A null result or null ParsedObjects skips the checks and is still wrapped as a
            // success.
            if (theResult != null && theResult.ParsedObjects != null)
            {
                var theAppointments = theResult.ParsedObjects;

                // Count checks are skipped when RootError is set, so a root failure is not also
                // reported as a bad count.
                if (theAppointments.Count > 1 && !theResult.RootError)
                {
                    theResult.InvalidReturnCount = true;
                    // The extra records stay in ParsedObjects; only the flag and message mark the
                    // duplicate.
                    theResult.ParsingErrors.Add("More than one appointment request was returned.\nOnly the first record will be used.");
                }
                else if (theAppointments.Count == 0 && !theResult.RootError)
                {
                    theResult.InvalidReturnCount = true;
                    theResult.ParsingErrors.Add("The appointment request could not be found");
                }
            }

            // A success response is returned even when InvalidReturnCount is set; callers must
            // inspect the result flags.
            var theResponse = new ServiceSuccessResponse(GetType().Name, theResult);

            return theResponse;
        }
    }
}
