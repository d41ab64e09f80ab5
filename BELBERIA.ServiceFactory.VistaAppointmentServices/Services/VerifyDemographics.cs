/*
 * Runs a demographics verification for one patient. execute casts the payload to
 * VerifyDemographicsRequestData and casts the shared gateway to its interface. It passes only Dfn
 * and wraps the gateway's result unchanged in a success response.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class VerifyDemographics : BaseService
    {
        private readonly object _gateway;

        public VerifyDemographics(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(VerifyDemographicsRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (VerifyDemographicsRequestData)request.RequestObject;
            var gateway = (IVistaAppointmentGateway)_gateway;
            // Unlike GetDemographics, no division, station or Jwt value is sent; the gateway
            // receives Dfn alone.
            return new ServiceSuccessResponse(GetType().Name, gateway.VerifyDemographics(data.Dfn));
        }
    }
}
