namespace ClinSchd.Modules.VAR.Rest
{
    /// <summary>The token the request service's oauth/token answers with for a sign-on code.</summary>
    public class OAuthToken
    {
        public string accessToken { get; set; }
    }
}
