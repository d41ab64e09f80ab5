/*
 * Looks up mobile GFE data for a patient ICN by passing the request straight to the gateway. The
 * result comes back in a success response, and a thrown exception is turned into an error response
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
    public class GetMobileGfeByPatientIcn : BaseService
    {
        private readonly object _gateway;

        public GetMobileGfeByPatientIcn(object gateway)
        {
            _gateway = gateway;

            // This declared payload type is the one execute casts RequestObject to, so the two
            // must stay in step.
            _requestDataType = typeof(GetMobileGfeByPatientIcnRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {


            // These casts run outside the try block; a payload or gateway of another type throws
            // InvalidCastException to the caller.
            var requestData = (GetMobileGfeByPatientIcnRequestData)request.RequestObject;
            var gateway = (IVideoVisitsGateway) _gateway;
            
            try
            {
                var result = gateway.GetMobileGfeByPatientIcn(requestData);
             
                return new ServiceSuccessResponse(GetType().Name, result);
            }
            catch (Exception e)
            {
                // Only the exception message reaches the response; its type, stack trace and inner
                // exception are lost.
                return new ServiceErrorResponse(GetType().Name, e.Message);
            }

        }
    }
}
