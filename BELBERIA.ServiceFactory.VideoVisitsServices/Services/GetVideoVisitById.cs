/*
 * Fetches a single video visit appointment by id from the gateway. A successful result is wrapped
 * under this class's name, and exceptions are turned into an error response instead of being
 * rethrown.
 */
using System;
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VideoVisitsServices.Services
{
    public class GetVideoVisitById : BaseService
    {
        private readonly object _gateway;

        public GetVideoVisitById(object gateway)
        {
            _gateway = gateway;

            // The payload type set here has to agree with the cast at the start of execute.
            _requestDataType = typeof(GetVideoVisitByIdRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {


            // Sitting outside the try, these casts throw InvalidCastException directly when the
            // payload or the gateway object has an unexpected type.
            var requestData = (GetVideoVisitByIdRequestData)request.RequestObject;
            var gateway = (IVideoVisitsGateway) _gateway;
            
            try
            {
                // The gateway's result is passed through unchanged into the success response.
                var result = gateway.GetAppointmentById(requestData);
             
                return new ServiceSuccessResponse(GetType().Name, result);
            }
            catch (Exception e)
            {
                // Lookup failures, including any raised for an unknown id, reach the caller only
                // as the exception message.
                return new ServiceErrorResponse(GetType().Name, e.Message);
            }

        }
    }
}
