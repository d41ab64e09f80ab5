/*
 * Describes an async HTTP client for one host with token-based authentication. Path properties
 * name the auth endpoints, LoginAsync and AuthenticateAsync take access, verify and facility
 * codes, and GetTokenAsync turns a code into an OAuthToken. The verb methods return parsed
 * responses as untyped objects. GetAsync defaults to an empty query string and secured set to
 * false.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ClinSchd.Modules.VAR.Rest.Models;
using Unity;

namespace ClinSchd.Modules.VAR.Rest
{
    public interface IRestClient
    {
        string HostName { get; }
        string AuthServicesPath { get; }
        string ClientResourcePath { get; }
        string AuthInfoPath { get; }
        string AuthTokenPath { get; }
        Task<string> ClientIdAsync();
        Task<string> RedirectUriAsync();
        Task<object> ParseJsonResponseAsync(HttpResponseMessage response);
        Task<bool> LoginAsync(string accessCode, string verifyCode, string facilityCode);
        Task<string> MakeAuthAttemptAsync();
        Task<OAuthToken> GetTokenAsync(string code);
        Task<bool> AuthenticateAsync(string accessCode, string verifyCode, string facilityCode);
        Task<object> PostAsync(string endpoint, object postData);
        Task<object> GetAsync(string endpoint, string queryParams = "", bool secured = false);

        /// <summary>
        /// Has the same signature and defaults as GetAsync.
        /// </summary>
        Task<object> GetAsyncMocked(string endpoint, string queryParams = "", bool secured = false);

        Task DeleteAsync(string endpoint);
        Task<object> PutAsync(string endpoint, object putData);
    }
}
