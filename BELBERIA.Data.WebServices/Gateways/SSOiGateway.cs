/*
 * Returns the SAML string that GetSSOiToken.GetSAML gives for Keys.AuthenticationCert, unchanged.
 */
using BELBERIA.Domain.Interfaces.GatewayInterfaces;
using ClinSchd.Infrastructure;

namespace BELBERIA.Data.WebServices.Gateways
{
    public class SSOiGateway : ISSOiGateway
    {
        public string GetSSOiSecureToken()
        {
            return GetSSOiToken.GetSAML(Keys.AuthenticationCert);
        }
    }
}
