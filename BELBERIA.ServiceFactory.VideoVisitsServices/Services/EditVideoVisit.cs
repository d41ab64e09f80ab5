/*
 * Edits an existing video visit appointment through the video visits gateway. The gateway result
 * is wrapped in a success response, and any exception thrown by the gateway becomes an error
 * response.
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
    public class EditVideoVisit : BaseService
    {
        private readonly object _gateway;

        public EditVideoVisit(object gateway)
        {
            _gateway = gateway;

            // The payload type declared here must match the cast in execute, or that cast fails.
            _requestDataType = typeof(EditVideoVisitRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {


            // Neither cast is covered by the try block below, so a mismatched payload or gateway
            // type surfaces as an InvalidCastException.
            var requestData = (EditVideoVisitRequestData)request.RequestObject;
            var gateway = (IVideoVisitsGateway) _gateway;
            
            try
            {
                var result = gateway.EditVideoAppointment(requestData);
             
                return new ServiceSuccessResponse(GetType().Name, result);
            }
            catch (Exception e)
            {
                // Unlike CreateVideoVisit, no messages are mapped here; the caller sees the
                // exception message exactly as thrown.
                return new ServiceErrorResponse(GetType().Name, e.Message);
            }

        }
    }
}
