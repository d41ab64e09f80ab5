/*
 * Fetches remote visits for a patient at a division or station. It mirrors GetDemographics: the
 * same three payload values go to the gateway in the same order, and the result is wrapped
 * unchanged in a success response.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class GetRemoteVisits : BaseService
    {
        private readonly object _gateway;

        public GetRemoteVisits(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetRemoteVisitsRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (GetRemoteVisitsRequestData)request.RequestObject;
            var gateway = (IVistaAppointmentGateway)_gateway;
            // The argument order is DivisionOrStationId, Dfn, Jwt; swapping the two string-like
            // values would still compile if their types match.
            return new ServiceSuccessResponse(GetType().Name, gateway.GetRemoteVisits(data.DivisionOrStationId, data.Dfn, data.Jwt));
        }
    }
}
