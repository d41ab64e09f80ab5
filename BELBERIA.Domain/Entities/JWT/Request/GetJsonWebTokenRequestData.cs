/*
 * Carries the required SSOiSoapMessage string used to request a JSON web token.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.JWT.Request
{
    public class GetJsonWebTokenRequestData
    {
        [Required]
        public string SSOiSoapMessage { get; set; }

        public GetJsonWebTokenRequestData(string ssoiSoapMessage)
        {
            SSOiSoapMessage = ssoiSoapMessage;
        }
    }
}
