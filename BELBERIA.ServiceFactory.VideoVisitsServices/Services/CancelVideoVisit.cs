/*
 * Cancels a video visit appointment through the video visits gateway. Gateway failures become an
 * error response built from the exception message, not a thrown exception.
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
    public class CancelVideoVisit : BaseService
    {
        private readonly object _gateway;

        public CancelVideoVisit(object gateway)
        {
            _gateway = gateway;

            // This is the payload type the service expects, and execute casts RequestObject to
            // this same type.
            _requestDataType = typeof(CancelVideoVisitRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {


            var requestData = (CancelVideoVisitRequestData)request.RequestObject;
            // Both casts run before the try block, so a wrong payload type or a gateway that does
            // not implement IVideoVisitsGateway throws InvalidCastException to the caller instead
            // of returning an error response.
            var gateway = (IVideoVisitsGateway) _gateway;
            
            try
            {
                string result = gateway.CancelVideoVisitAppointment(requestData);
             
                return new ServiceSuccessResponse(GetType().Name, result);
            }
            catch (Exception e)
            {
                // Only the message is kept; the stack trace and any inner exception are dropped.
                return new ServiceErrorResponse(GetType().Name, e.Message);
            }

        }
    }
}
