/*
 * Exposes the gateway's SSOi token fetch as a service. The constructor records the gateway and the
 * expected request data type. Execute wraps the gateway's SOAP message in an SSOiSecureToken
 * success response.
 */
using System.Collections.Generic;
using BELBERIA.Domain.BaseClasses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.SSOiSecureToken;
using BELBERIA.Domain.Entities.SSOiSecureToken.Request;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.SSOiServices.Services
{
    /// <summary>
    /// This class retrieves an SSOi secure token.
    /// </summary>
    public class GetSSOiSecureToken : BaseService
    {
        private readonly object _gateway;

        public GetSSOiSecureToken(object gateway)
        {
            this._gateway = gateway;
            this._requestDataType = typeof(GetSSOiSecureTokenRequestData);
            AuthorizedRoles = new List<string>();
        }

        protected override IServiceResponse execute(IServiceRequest request)
        {
            var Request = (GetSSOiSecureTokenRequestData)request.RequestObject;
            
            // Throws InvalidCastException unless the factory's gateway implements ISSOiGateway.
            var gateway = (BELBERIA.Domain.Interfaces.GatewayInterfaces.ISSOiGateway)_gateway;
            SSOiSecureToken response = new SSOiSecureToken();
            response.SSOiSecureTokenSoapMessage = gateway.GetSSOiSecureToken();
            // GetType().Name gives "GetSSOiSecureToken", the same name the factory uses to find
            // this class.
            return new ServiceSuccessResponse(GetType().Name, response);
        }
    }

}
