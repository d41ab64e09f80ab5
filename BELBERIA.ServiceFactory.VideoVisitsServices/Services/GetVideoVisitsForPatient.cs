/*
 * Fetches a patient's video visit appointments through a gateway and returns them in a success
 * response named after this service's type.
 */
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;
using System.Collections.Generic;

namespace BELBERIA.ServiceFactory.VideoVisitsServices.Services
{
    public class GetVideoVisitsForPatient : BaseService
    {
        private readonly object _gateway;

        public GetVideoVisitsForPatient(object gateway)
        {
            // The gateway is stored untyped and cast only in execute, so a wrong type fails there
            // with InvalidCastException.
            _gateway = gateway;
            _requestDataType = typeof(string);
            AuthorizedRoles = new List<string>();
        }


        protected override IServiceResponse execute(IServiceRequest request)
        {
            // A non-string request object throws InvalidCastException here, while null passes
            // through as null.
            var patientDfn = (string)request.RequestObject;
            var gateway = (IVideoVisitsGateway)_gateway;
            List<VideoVisit> result = gateway.GetAppointmentForPatient(patientDfn);
            return new ServiceSuccessResponse(GetType().Name, result);
        }
    }
}
