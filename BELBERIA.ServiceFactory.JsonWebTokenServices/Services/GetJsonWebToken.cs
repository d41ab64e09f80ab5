/*
 * Service that passes the request's SSOiSoapMessage to the gateway, which returns a JSON Web Token
 * string, and wraps that string in a JsonWebToken inside a success response.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.JWT;
using BELBERIA.Domain.Entities.JWT.Request;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.ServiceFactory.JsonWebTokenServices.Services
{
    public class GetJsonWebToken : BaseService
    {
        /// <summary>
        /// Stored untyped and cast to IJsonWebTokenGateway only in execute, so a gateway of another
        /// type fails with InvalidCastException when the service runs, not when it is built.
        /// </summary>
        private readonly object _gateway;

        public GetJsonWebToken(object gateway)
        {
            _gateway = gateway;
            _requestDataType = typeof(GetJsonWebTokenRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var requestObject = (GetJsonWebTokenRequestData) request.RequestObject;
            var gateway = (IJsonWebTokenGateway) _gateway;

            var result = new JsonWebToken
            {
                JsonWebTokenString = gateway.GetJsonWebToken(requestObject.SSOiSoapMessage)
            };
            // The response is labelled with this class's name.
            return new ServiceSuccessResponse(GetType().Name, result);

        }
    }
}
