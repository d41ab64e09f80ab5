/*
 * Fetches every check-in status recorded for one appointment. The gateway received from the
 * factory is cast to IVistaAppointmentGateway on each call. Only AppointmentIen is read from the
 * payload, and the gateway's result is wrapped unchanged.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class GetAppointmentCheckinStatuses : BaseService
    {
        private readonly object _gateway;

        public GetAppointmentCheckinStatuses(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetCheckinStatusesRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (GetCheckinStatusesRequestData)request.RequestObject;
            var gateway = (IVistaAppointmentGateway)_gateway;
            // Any other fields on GetCheckinStatusesRequestData are ignored; the gateway receives
            // AppointmentIen alone.
            return new ServiceSuccessResponse(GetType().Name, gateway.GetAppointmentCheckinStatuses(data.AppointmentIen));
        }
    }
}
