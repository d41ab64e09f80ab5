/*
 * Lists contact attempts for an appointment request. Unlike its sibling services, this class takes
 * its gateway already typed as IVistaAppointmentGateway, so execute needs no gateway cast. It
 * forwards the request type and ien and wraps the result.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.Appointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class GetPatientContactAttempts : BaseService
    {
        private readonly IVistaAppointmentGateway _gateway;

        /// <summary>
        /// The factory passes the gateway as object, and Activator.CreateInstance matches this
        /// constructor by the argument's runtime type. A gateway that does not implement the
        /// interface gives MissingMethodException at creation.
        /// </summary>
        public GetPatientContactAttempts(IVistaAppointmentGateway gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetPatientContactAttemptsRequest);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (GetPatientContactAttemptsRequest)request.RequestObject;
            var responseObject = _gateway.GetPatientContactAttempts(data.ApptRequestType, data.ApptRequestIen);
            return new ServiceSuccessResponse(GetType().Name, responseObject);
        }
    }
}
