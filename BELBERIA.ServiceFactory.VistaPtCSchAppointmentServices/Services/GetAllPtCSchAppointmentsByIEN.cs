namespace BELBERIA.ServiceFactory.VistaPtCSchAppointmentServices.Services
{
    using BELBERIA.Domain.Entities.PtCSchAppointment.Requests;
    using BELBERIA.Domain.Entities.ServiceRequest;
    using BELBERIA.Domain.Interfaces;

    using BELBERIA.Domain.Interfaces.GatewayInterfaces;
    /// <summary>
    /// Get all patient cancellation and scheduling appointments.
    /// </summary>
    /// <remarks>
    /// Requests a list of patient cancellation and scheduling appointments objects from
    /// VistA using the data access interface (IVistaPtCSchAppointmentGateway).
    ///
    /// This request requires an IEN.
    /// </remarks>
    public class GetAllPtCSchAppointmentsByIEN : Domain.BaseClasses.BaseService
    {

        private readonly object _gateway;

        /// <summary>
        /// Constructs the GetAllPtCSchAppointmentsByIEN object.
        /// </summary>
        public GetAllPtCSchAppointmentsByIEN(object gateway)
        {
            _gateway = gateway;
            // The request object is always cast to this type in execute, so it must match.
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

            // The gateway is stored as object and cast here; a gateway of another type throws
            // InvalidCastException.
            var theGateway = (IVistaPtCSchAppointmentGateway)_gateway;

            // The gateway result is wrapped as-is, so an empty list still yields a success
            // response.
            var theResponse = new ServiceSuccessResponse(GetType().Name, theGateway.GetAllPtCSchAppointmentsByIEN(theRequest.IEN));

            return theResponse;
        }
    }
}
