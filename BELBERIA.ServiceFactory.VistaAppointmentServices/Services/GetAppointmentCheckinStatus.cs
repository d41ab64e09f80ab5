/*
 * Answers a check-in status query for one appointment. execute takes the appointment and status
 * values from the payload, hands both to the gateway, and returns the gateway's answer unchanged
 * inside a success response labelled with this class's name.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class GetAppointmentCheckinStatus : BaseService
    {
        private readonly object _gateway;

        public GetAppointmentCheckinStatus(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetCheckinStatusRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (GetCheckinStatusRequestData)request.RequestObject;
            // The gateway is held as object, so a gateway that does not implement
            // IVistaAppointmentGateway fails here at call time, not at construction.
            var gateway = (IVistaAppointmentGateway)_gateway;
            return new ServiceSuccessResponse(GetType().Name, gateway.GetAppointmentCheckinStatus(data.AppointmentIen, data.CheckinStatus));
        }
    }
}
