/*
 * Declares one call that turns an SSOi SOAP message string into a JSON web token string.
 */
namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IJsonWebTokenGateway
    {
        string GetJsonWebToken(string sSOiSoapMessage);   
    }
}
