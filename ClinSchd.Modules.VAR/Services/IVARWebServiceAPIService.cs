using System;
using System.Threading.Tasks;
using System.Timers;
using System.Collections.Generic;
using TELDANO_VAR_Service;
using Unity;
using System.Windows;
using System.Windows.Controls;

using ClinSchd.Infrastructure;
using ClinSchd.Modules.VAR.VAR;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.Rest.Models;
using ClinSchd.Modules.VAR.Rest;
using AppointmentRequest = ClinSchd.Modules.VAR.Rest.Models.AppointmentRequest;

namespace ClinSchd.Modules.VAR.Services
{
    /// <summary>
    /// Wraps the TELDANO web service. Results are keyed by messageKey, and messages for a key are
    /// collected in Messages until MessagesPop takes them.
    /// </summary>
    public interface IVARWebServiceAPIService
    {
        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <value>
        /// The messages.
        /// </value>
        Dictionary<string, List<string>> Messages { get; }

        /// <summary>
        /// Returns only a success flag; details, if any, have to be read from Messages.
        /// </summary>
        Task<bool> BookAppointmentAsync(AppointmentRequest vaosRequest, string apptDateTime, NameValue detCode);


        /// <summary>
        /// Gets the appointment request count.
        /// </summary>
        /// <returns></returns>
        int GetAppointmentRequestCount();


        /// <summary>
        /// Gets the appointment request list.
        /// </summary>
        /// <returns></returns>
        IList<APPOINTMENT_REQUEST_LIST_ITEM> GetAppointmentRequestList();


        /// <summary>
        /// Gets the appointment request list item.
        /// </summary>
        /// <param name="messageKey">The message key.</param>
        /// <param name="appointment_request_id">The appointment_request_id.</param>
        /// <returns></returns>
        Task<APPOINTMENT_REQUEST_LIST_ITEM> GetAppointmentRequestListItemAsync(
            string messageKey,
            string appointment_request_id
        );



        /// <summary>
        /// Gets the appointment request.
        /// </summary>
        /// <param name="messageKey">The message key.</param>
        /// <param name="appointment_request_id">The appointment_request_id.</param>
        /// <returns></returns>
        Task<APPOINTMENT_REQUEST> GetAppointmentRequestAsync(
            string messageKey,
            string appointment_request_id
            );



        /// <summary>
        /// Gets the appointment request.
        /// </summary>
        /// <param name="messageKey">The message key.</param>
        /// <param name="appointment_request_id">The appointment_request_id.</param>
        /// <returns></returns>
        Task<AppointmentRequest> GetNonMappedAppointmentRequestAsync(
            string messageKey,
            string appointment_request_id);




        /// <summary>
        /// Gets the patient ien by EDIPI.
        /// </summary>
        /// <param name="messageKey">The message key.</param>
        /// <param name="assigning_authority">The assigning_authority.</param>
        /// <param name="patient_id">The patient_id.</param>
        /// <returns></returns>
        Task<string> GetPatientIENByEDIPI(
            string messageKey,
            string assigning_authority,
            string patient_id
            );



        /// <summary>
        /// Gets the detail code list.
        /// </summary>
        /// <returns></returns>
        IList<DETAIL_CODE> GetDetailCodeList();



        /// <summary>
        /// Gets or sets a value indicating whether the veteran request web service is available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [service is available]; otherwise, <c>false</c>.
        /// </value>
        bool ServiceIsAvailable { get; set; }



        /// <summary>
        /// Unlocks the appointment request.
        /// </summary>
        /// <param name="messageKey">The message key.</param>
        /// <param name="appointment_request_id">The appointment_request_id.</param>
        /// <returns></returns>
        Task<bool> UnlockAppointmentRequest(
            string messageKey,
            string appointment_request_id
            );


        /// <summary>
        /// Login to the pre-configured web service URL.
        /// </summary>
        /// <param name="accessCode">The access code.</param>
        /// <param name="verifyCode">The verify code.</param>
        /// <returns></returns>
        Task<bool> Login(string accessCode, string verifyCode);


        /// <summary>
        /// Heartbeats the dispose.
        /// </summary>
        void HeartBeat_Dispose();


        /// <summary>
        /// Heartbeats the initialize.
        /// </summary>
        void HeartBeat_Initialize();


        /// <summary>
        /// Heartbeats the pause.
        /// </summary>
        void HeartBeat_Pause();


        /// <summary>
        /// Heartbeats the resume.
        /// </summary>
        void HeartBeat_Resume();


        /// <summary>
        /// Handles the Elapsed event of the HeartBeatTimer control.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        void HeartBeat_Elapsed(Object source, ElapsedEventArgs e);




        /// <summary>
        /// Gets the appointment request item presentation model.
        /// </summary>
        /// <param name="messageKey">The message key.</param>
        /// <param name="appointment_request_id">The appointment_request_id.</param>
        /// <param name="container">The container.</param>
        /// <returns></returns>
        Task<AppointmentRequestItemPresentationModel> GetAppointmentRequestItemPresentationModel(
            string messageKey,
            string appointment_request_id,
            IUnityContainer container
            );


        /// <summary>
        /// Gets the appointment request messages.
        /// </summary>
        /// <param name="appointment_request_id">The appointment request identifier.</param>
        /// <returns></returns>
        Task<List<APPOINTMENT_REQUEST_MESSAGE>> GetAppointmentRequestMessages(
            string appointment_request_id);




        /// <summary>
        /// Sends the appointment request message.
        /// </summary>
        /// <param name="appointmentRequest">The appointment request.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        Task SendAppointmentRequestMessage(
            APPOINTMENT_REQUEST_LIST_ITEM appointmentRequest,
            APPOINTMENT_REQUEST_MESSAGE message);


        /// <summary>
        /// Marks the appoinment request messages read.
        /// </summary>
        /// <param name="appointment_request_id">The appointment request identifier.</param>
        /// <returns></returns>
        Task MarkAppointmentRequestMessagesRead(
            string appointment_request_id);


        /// <summary>
        /// Dispositions the request.
        /// </summary>
        /// <param name="appointmentRequest">The appointment request.</param>
        /// <param name="detCode">The det code.</param>
        /// <returns></returns>
        Task<bool> DispositionRequest(
            APPOINTMENT_REQUEST_LIST_ITEM appointmentRequest,
            NameValue detCode);


        /// <summary>
        /// Dispositions the request.
        /// </summary>
        /// <param name="messageKey">The message key.</param>
        /// <param name="vaosRequestId">The appointment request identifier.</param>
        /// <param name="detCode">The det code.</param>
        /// <returns></returns>
        Task<bool> DispositionRequest(
            string messageKey,
            string vaosRequestId,
            string detCode);


        /// <summary>
        /// Pops the messages stored under the given key.
        /// </summary>
        /// <param name="messageKey">The message key.</param>
        /// <returns></returns>
        List<string> MessagesPop(string messageKey);


        /// <summary>
        /// Heartbeats the messages.
        /// </summary>
        /// <returns></returns>
        List<string> HeartBeat_Messages();
    }
}
