/*
 * Creates a video visit appointment through the gateway. Failures whose inner exception is a
 * SwaggerException are mapped to fixed user-facing messages, and any other failure returns the raw
 * exception message.
 */
using System;
using System.Collections.Generic;
using BELBERIA.Data.WebServices.VideoVisitWebService;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.VideoVisitsServices.Services
{
    public class CreateVideoVisit : BaseService
    {
        private readonly object _gateway;

        /// <summary>
        /// These four messages replace the remote error text when execute recognises the failure.
        /// </summary>
        public const string VVS_PIV_ERROR = "Your PIV Card is not linked to your VistA instance.";
        public const string VVS_ICN_ERROR = "The patient you have selected does not have an ICN defined. To report this issue, submit a YourIT ticket or contact the Enterprise Service Desk at (555) 010-0199.";
        public const string VVS_TIME_ZONE_ERROR = "The clinic you have selected does not have a location time zone defined. To report this issue, submit a YourIT ticket or contact the Enterprise Service Desk at (555) 010-0199.";
        public const string VVS_APPT_FUTURE = "The Appointment DateTime must be in the future.";

        public CreateVideoVisit(object gateway)
        {
            _gateway = gateway;

            _requestDataType = typeof(CreateVideoVisitRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {


            // The casts sit outside the try block, so a payload or gateway of the wrong type
            // throws instead of returning an error response.
            var requestData = (CreateVideoVisitRequestData)request.RequestObject;
            var gateway = (IVideoVisitsGateway) _gateway;
            
            try
            {
                var result = gateway.CreateVideoAppointment(requestData);
             
                return new ServiceSuccessResponse(GetType().Name, result);
            }
            catch (Exception e)
            {
                // Only the inner exception is inspected. A SwaggerException thrown directly, or
                // with no inner exception at all, leaves this null, and every mapped check below
                // is skipped.
                SwaggerException swaggerException = e.InnerException as SwaggerException;
                
                // The null-conditional gives null when there is no SwaggerException, so the
                // comparison is false. Status 403 wins before any text is checked.
                if (swaggerException?.StatusCode == 403) {
                    return new ServiceErrorResponse(GetType().Name, VVS_PIV_ERROR);
                }

                // The remaining checks search the exception's ToString text with a case-sensitive
                // ordinal match, in this order. The first match wins, so text holding both
                // "Invalid ICN" and "must be future" returns the ICN message.
                if (swaggerException != null && swaggerException.ToString().Contains("Invalid ICN"))
                {
                    return new ServiceErrorResponse(GetType().Name, VVS_ICN_ERROR);
                } 

                if (swaggerException != null && swaggerException.ToString().Contains("Facilty Time"))
                {
                    return new ServiceErrorResponse(GetType().Name, VVS_TIME_ZONE_ERROR);
                } 

                if (swaggerException != null && swaggerException.ToString().Contains("must be future"))
                {
                    return new ServiceErrorResponse(GetType().Name, VVS_APPT_FUTURE);
                } 
                   
                // This fallback uses the outer exception's message, not the inner
                // SwaggerException's.
                return new ServiceErrorResponse(GetType().Name, e.Message);
            }

        }
    }
}
