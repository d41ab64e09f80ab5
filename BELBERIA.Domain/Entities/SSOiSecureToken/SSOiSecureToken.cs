namespace BELBERIA.Domain.Entities.SSOiSecureToken
{
    /// <summary>
    /// The token service's SOAP reply, kept as one string.
    /// </summary>
    public class SSOiSecureToken
    {
        public string SSOiSecureTokenSoapMessage { get; set; }
    }
}
