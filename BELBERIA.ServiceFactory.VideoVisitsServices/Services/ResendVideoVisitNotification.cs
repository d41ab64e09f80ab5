/*
 * Asks the gateway to resend the notifications for a video visit. The gateway result is returned
 * in a success response, and any exception from the gateway is reported as an error response
 * carrying its message.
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
    public class ResendVideoVisitNotification : BaseService
    {
        private readonly object _gateway;

        public ResendVideoVisitNotification(object gateway)
        {
            _gateway = gateway;

            // Execute casts RequestObject to exactly this type, so changing one without the other
            // breaks the cast.
            _requestDataType = typeof(ResendVideoVisitNotificationRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {


            // Both casts come before the try block, so a wrong payload type or a gateway that does
            // not implement IVideoVisitsGateway throws InvalidCastException instead of producing
            // an error response.
            var requestData = (ResendVideoVisitNotificationRequestData)request.RequestObject;
            var gateway = (IVideoVisitsGateway) _gateway;
            
            try
            {
                var result = gateway.ResendVideoVisitNotifications(requestData);
             
                return new ServiceSuccessResponse(GetType().Name, result);
            }
            catch (Exception e)
            {
                // The error response carries just the message text, without the exception type or
                // any inner exception detail.
                return new ServiceErrorResponse(GetType().Name, e.Message);
            }

        }
    }
}
