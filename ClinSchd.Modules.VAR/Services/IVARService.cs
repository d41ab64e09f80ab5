using ClinSchd.Infrastructure;
using ClinSchd.Modules.VAR.ProcessRequest;
using ClinSchd.Modules.VAR.Rest;
using ClinSchd.Modules.VAR.VAR;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Unity;
using System;
using System.Threading.Tasks;
using System.Windows;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.Models;

namespace ClinSchd.Modules.VAR.Services
{
    /// <summary>
    /// Coordinates the request windows and the lock state of requests for the rest of the module.
    /// </summary>
    public interface IVARService
    {
        /// <summary>
        /// Gets a value indicating whether this instance is mobile request details visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is mobile request details visible; otherwise, <c>false</c>.
        /// </value>
        bool IsMobileRequestDetailsVisible { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is mobile request list visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is mobile request list visible; otherwise, <c>false</c>.
        /// </value>
        bool IsMobileRequestListVisible { get; }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <typeparam name="VARPresentationModel">The type of the ARPresentationModel.</typeparam>
        /// <param name="view">The view.</param>
        /// <param name="viewModel">The view model.</param>
        /// <param name="onDialogClose">The on dialog close.</param>
        void ShowDialog<VARPresentationModel>(
            IVARView view,
            VARPresentationModel viewModel,
            Action onDialogClose
            );


        /// <summary>
        /// The type parameter is unconstrained, and its name is only a parameter name, so any model
        /// type is accepted. The overloads are told apart only by the view type.
        /// </summary>
        void ShowDialog<ProcessRequestPresentationModel>(
            IProcessRequestView view,
            ProcessRequestPresentationModel viewModel,
            Action onDialogClose
            );


        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <typeparam name="AppointmentRequestItemPresentationModel">The type of the AppointmentRequestItemPresentationModel.</typeparam>
        /// <param name="view">The view.</param>
        /// <param name="viewModel">The view model.</param>
        /// <param name="onDialogClose">The on dialog close.</param>
        void ShowDialog<AppointmentRequestItemPresentationModel>(
            IVARDetailView view,
            AppointmentRequestItemPresentationModel viewModel,
            Action onDialogClose
            );


        /// <summary>
        /// Tells the appoinment request detail view that it should close. The view will close and
        /// the model will dispose of itself.
        /// </summary>
        void VARDetailViewClose();

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <typeparam name="VaosLoginPresentationModel">The type of the VaosLoginPresentationModel.</typeparam>
        /// <param name="view">The view.</param>
        /// <param name="viewModel">The view model.</param>
        /// <param name="onDialogClose">The on dialog close.</param>
        void ShowDialog<VaosLoginPresentationModel>(
            IVaosLoginView view,
            VaosLoginPresentationModel viewModel,
            Action onDialogClose
            );


        /// <summary>
        /// Determens if a request has been updated by a Veteran since it was last locked.
        /// </summary>
        /// <param name="appointmentRequest">The appointment request.</param>
        void RequestLookup(AppointmentRequest appointmentRequest);


        /// <summary>
        /// When a new veteran request is selected, will check for an updated request 
        /// and will inform user and update this request if it is in a locked state.
        /// </summary>
        /// <param name="veteranRequest">The veteran request.</param>
        void NewVeteranRequestSelected(AppointmentRequest veteranRequest);

        /// <summary>
        /// Tells VAOS to unlock a veteran request
        /// </summary>
        /// <param name="payload">The payload.</param>
        void UnlockVAOSRequest(string payload);




        /// <summary>
        /// Dispositions the request.
        /// </summary>
        /// <param name="vaosRequestId">The appointment request identifier.</param>
        /// <param name="detCode">The det code.</param>
        Task<bool> DispositionRequest(string vaosRequestId, string detCode);


    }
}
