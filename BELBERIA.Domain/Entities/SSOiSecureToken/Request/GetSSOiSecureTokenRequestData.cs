namespace BELBERIA.Domain.Entities.SSOiSecureToken.Request
{
    /// <summary>
    /// Carries nothing: the token is asked for with the signed-on user's certificate.
    /// </summary>
    public class GetSSOiSecureTokenRequestData
    {
    }
}
