/*
 * Exchanges a SOAP message for a token over HTTP. It Base64-encodes the message, posts it as plain
 * text to the configured host and path with a Referer header, and returns the response body as
 * read. Each call reads the settings and creates and disposes its own client, so calls share no
 * state.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Text;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.Data.WebServices.Gateways
{
    public class JsonWebTokenGateway : IJsonWebTokenGateway
    {
        private const string HOST_SETTING = "jwtHost";
        private const string PATH_SETTING = "jwtPath";
        private const string REFERER_SETTING = "jwtReferer";
        private const string REFERER_HEADER = "Referer";

        public string GetJsonWebToken(string ssoiSoapMessage)
        {
            var jsonToken = string.Empty;
            using (var httpClient = new HttpClient())
            {
                httpClient.BaseAddress = new Uri(ConfigurationManager.AppSettings[HOST_SETTING]);
                httpClient.DefaultRequestHeaders.Add(REFERER_HEADER, ConfigurationManager.AppSettings[REFERER_SETTING]);
                // The UTF-8 bytes are Base64-encoded, so "ab" (bytes 61 62) is sent as "YWI=".
                var ssoiSoapMessageConverted = Convert.ToBase64String(Encoding.UTF8.GetBytes(ssoiSoapMessage));
                using (var content = new StringContent(ssoiSoapMessageConverted, Encoding.UTF8, "text/plain"))
                {
                    // The relative path setting resolves against BaseAddress, and .Result blocks
                    // until the response arrives.
                    using (var result = httpClient.PostAsync(ConfigurationManager.AppSettings[PATH_SETTING], content).Result)
                    {
                        jsonToken = result.Content.ReadAsStringAsync().Result;
                    }
                }
            }

            return jsonToken;
        }
    }
}
