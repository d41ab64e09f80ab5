/*
 * Declares one parameterless call that returns an SSOi secure token as a string.
 */
namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface ISSOiGateway
    {
        string GetSSOiSecureToken();
    }
}
