/*
 * Looks up a single prerequisite record. The payload type comes from the Prerequisite requests
 * namespace, unlike most sibling services. execute forwards PrerequisiteIEN to the gateway and
 * wraps whatever it returns.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;
using BELBERIA.Domain.Entities.Prerequisite.Requests;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices.Services
{
    public class GetPrerequisite : BaseService
    {
        private readonly object _gateway;

        public GetPrerequisite(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetPrerequisiteRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var data = (GetPrerequisiteRequestData)request.RequestObject;
            var gateway = (IVistaAppointmentGateway)_gateway;
            // The property is spelled PrerequisiteIEN here, so renaming it in
            // GetPrerequisiteRequestData breaks this line.
            return new ServiceSuccessResponse(GetType().Name, gateway.GetPrerequisite(data.PrerequisiteIEN));
        }
    }
}
