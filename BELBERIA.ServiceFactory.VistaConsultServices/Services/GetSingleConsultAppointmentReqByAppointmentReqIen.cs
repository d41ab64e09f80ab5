namespace BELBERIA.ServiceFactory.VistaConsultServices.Services
{
    using BELBERIA.Domain.Entities.Consult.Requests;
    using BELBERIA.Domain.Entities.ServiceRequest;
    using BELBERIA.Domain.Interfaces;

    using BELBERIA.Domain.Interfaces.GatewayInterfaces;
    /// <summary>
    /// Get a single consult appointment request by its own IEN.
    /// </summary>
    public class GetSingleConsultAppointmentReqByAppointmentReqIen : Domain.BaseClasses.BaseService
    {
        private readonly object _gateway;

        public GetSingleConsultAppointmentReqByAppointmentReqIen(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetConsultAppointmentRequestData);
            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var theRequest = (GetConsultAppointmentRequestData)request.RequestObject;
            var theGateway = (IVistaConsultGateway)_gateway;

            var theResult = theGateway.GetSingleConsultAppointmentReqByAppointmentReqIen(theRequest.IEN);

            // Exactly one request is expected; the count is checked only when the reply itself
            // carried no error.
            if (theResult != null && theResult.ParsedObjects != null)
            {
                if (theResult.ParsedObjects.Count > 1 && !theResult.RootError)
                {
                    theResult.InvalidReturnCount = true;
                    theResult.ParsingErrors.Add("More than one consult request was returned.\nOnly the first record will be used.");
                }
                else if (theResult.ParsedObjects.Count == 0 && !theResult.RootError)
                {
                    theResult.InvalidReturnCount = true;
                    theResult.ParsingErrors.Add("The consult request could not be found");
                }
            }

            return new ServiceSuccessResponse(GetType().Name, theResult);
        }
    }
}
