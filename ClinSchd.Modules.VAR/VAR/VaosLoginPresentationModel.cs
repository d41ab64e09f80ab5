/*
 * Signs the user on to the request service: the view supplies the codes, SignOnAsync calls Login,
 * then copies the outcome, the connection state and the service API's "Login" messages into
 * properties the view reads.
 */
using System.Threading.Tasks;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.Services;

namespace ClinSchd.Modules.VAR.VAR
{
    /// <summary>The sign-on to the request service with the user's access and verify codes.</summary>
    public class VaosLoginPresentationModel : IVaosLoginPresentationModel
    {
        private readonly IVARWebServiceAPIService _webServiceAPI;

        public VaosLoginPresentationModel(IVaosLoginView view, IVARWebServiceAPIService webServiceAPI)
        {
            _webServiceAPI = webServiceAPI;
            View = view;
            View.Model = this;
            ValidationMessage = new ValidationMessage { IsValid = true, Title = string.Empty, Message = string.Empty };
        }

        public IVaosLoginView View { get; set; }

        public ValidationMessage ValidationMessage { get; set; }

        public string AccessCode { get; set; }

        public string VerifyCode { get; set; }

        /// <summary>
        /// Both codes must be non-empty before a sign-on is tried.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(AccessCode) && !string.IsNullOrEmpty(VerifyCode);

        public object Parent { get; set; }

        public bool IsLoggedIn { get; set; }

        public bool ServiceConnectionFailed { get; private set; }

        /// <summary>
        /// Signs on with the codes; a refusal or a failed connection leaves its text in
        /// ValidationMessage.
        /// </summary>
        public async Task<bool> SignOnAsync()
        {
            IsLoggedIn = await _webServiceAPI.Login(AccessCode, VerifyCode);
            // Read after Login so it describes this attempt.
            ServiceConnectionFailed = !_webServiceAPI.ServiceIsAvailable;
            // IsValid mirrors the sign-on result; Title is filled only on failure.
            ValidationMessage.IsValid = IsLoggedIn;
            ValidationMessage.Title = IsLoggedIn ? string.Empty : "Veteran Requests Sign On";
            // Set whatever the outcome, joining the messages one per line.
            ValidationMessage.Message = string.Join("\n", _webServiceAPI.MessagesPop("Login"));
            return IsLoggedIn;
        }

        public void OnClose()
        {
            View.Close();
        }
    }
}
