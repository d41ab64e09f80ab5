/*
 * Returns the station identifier from the gateway. The request payload carries no inputs the
 * gateway call uses, so execute only casts it and then calls GetStationId with no arguments.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class GetStationId : BaseService
    {
        private readonly object _gateway;

        public GetStationId(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetStationIdRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            // This cast still requires a GetStationIdRequestData payload; any other type throws
            // InvalidCastException here.
            var data = (GetStationIdRequestData)request.RequestObject;
            var gateway = (IVistaAppointmentGateway)_gateway;
            return new ServiceSuccessResponse(GetType().Name, gateway.GetStationId());
        }
    }
}
