using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.VAR.VAR
{
    /// <summary>
    /// Model for the sign-in dialog.
    /// </summary>
    public interface IVaosLoginPresentationModel
    {
        IVaosLoginView View { get; set; }

        ValidationMessage ValidationMessage { get; set; }


        /// <summary>
        /// Closes the sign-in dialog; the sign-in result stays readable through IsLoggedIn and
        /// ServiceConnectionFailed.
        /// </summary>
        void OnClose();


        /// <summary>
        /// Gets or sets the access code.
        /// </summary>
        /// <value>
        /// The access code.
        /// </value>
        string AccessCode { get; set; }


        /// <summary>
        /// Gets or sets the verify code.
        /// </summary>
        /// <value>
        /// The verify code.
        /// </value>
        string VerifyCode { get; set; }


        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        bool IsValid { get; }


        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        object Parent { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IVaosLoginPresentationModel"/> is logged in.
        /// </summary>
        /// <value>
        ///   <c>true</c> if logged in; otherwise, <c>false</c>.
        /// </value>
        bool IsLoggedIn { get; set; }



        /// <summary>
        /// Gets a value indicating whether [service connection failed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [service connection failed]; otherwise, <c>false</c>.
        /// </value>
        bool ServiceConnectionFailed { get; }
    }
}
