/*
 * Fetches demographics for a patient at a division or station. execute passes three payload values
 * to the gateway in a fixed order and wraps the result in a success response named after this
 * class.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class GetDemographics : BaseService
    {
        private readonly object _gateway;

        public GetDemographics(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetDemographicsRequestData);
            // AuthorizedRoles starts as an empty list rather than null.
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (GetDemographicsRequestData)request.RequestObject;
            var gateway = (IVistaAppointmentGateway)_gateway;
            // The argument order is DivisionOrStationId, Dfn, Jwt; it must match GetDemographics
            // on the gateway interface.
            return new ServiceSuccessResponse(GetType().Name, gateway.GetDemographics(data.DivisionOrStationId, data.Dfn, data.Jwt));
        }
    }
}
