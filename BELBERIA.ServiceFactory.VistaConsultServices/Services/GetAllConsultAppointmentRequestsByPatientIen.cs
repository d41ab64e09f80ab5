namespace BELBERIA.ServiceFactory.VistaConsultServices.Services
{
    using BELBERIA.Domain.Entities.Consult.Requests;
    using BELBERIA.Domain.Entities.ServiceRequest;
    using BELBERIA.Domain.Interfaces;

    using BELBERIA.Domain.Interfaces.GatewayInterfaces;
    /// <summary>
    /// Get every consult appointment request of a patient.
    /// </summary>
    public class GetAllConsultAppointmentRequestsByPatientIen : Domain.BaseClasses.BaseService
    {
        private readonly object _gateway;

        public GetAllConsultAppointmentRequestsByPatientIen(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetConsultAppointmentRequestData);
            AuthorizedRoles = new System.Collections.Generic.List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var theRequest = (GetConsultAppointmentRequestData)request.RequestObject;
            var theGateway = (IVistaConsultGateway)_gateway;

            return new ServiceSuccessResponse(GetType().Name, theGateway.GetAllConsultAppointmentRequestsByPatientIen(theRequest.IEN));
        }
    }
}
