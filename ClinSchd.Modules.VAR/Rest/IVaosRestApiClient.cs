using System.Collections.Generic;
using System.Threading.Tasks;
using ClinSchd.Modules.VAR.Rest.Models;
using Unity;
using ClinSchd.Infrastructure.Models;
using AppointmentRequest = ClinSchd.Modules.VAR.Rest.Models.AppointmentRequest;

namespace ClinSchd.Modules.VAR.Rest
{
    /// <summary>
    /// Typed calls to the VAOS request service built on top of IRestClient.
    /// </summary>
    public interface IVaosRestApiClient
    {
        /// <summary>
        /// Login to VAOS web service. Presumes that IRestClient has been configured to the correct URL
        /// </summary>
        /// <param name="accessCode">The access code.</param>
        /// <param name="verifyCode">The verify code.</param>
        /// <param name="facilityCode">The facility code.</param>
        /// <returns></returns>
        Task<bool> AuthenticateAsync(string accessCode, string verifyCode, string facilityCode);


        /// <summary>
        /// Gets all requests (markers).
        /// </summary>
        /// <param name="siteCode"></param>
        /// <returns></returns>
        Task<AppointmentRequest[]> GetAppointmentRequestsAsync(string siteCode);


        /// <summary>
        /// Gets request details.
        /// </summary>
        /// <param name="assigningAuthority">The EDIPI assigning authority (should always be EDIPI, null passed in for assignment)</param>
        /// <param name="patientId">The patient's EDIPI</param>
        /// <param name="systemId">The patient's VISTA site ID</param>
        /// <param name="requestId">The appointment request id</param>
        /// <returns></returns>
        Task<AppointmentRequest> GetAppointmentRequestAsync(string assigningAuthority, string patientId, string systemId,
            string requestId, string siteCode);


        /// <summary>
        /// Locks appointment request such that it cannot be disposed from another source during
        /// a scheduling process.
        /// </summary>
        /// <param name="assigningAuthority">The EDIPI assigning authority (should always be EDIPI, null passed in for assignment)</param>
        /// <param name="patientId">The patient's EDIPI</param>
        /// <param name="systemId">The patient's VISTA site ID</param>
        /// <param name="requestId">The appointment request id</param>
        /// <returns></returns>
        Task<LockedAppointmentRequest> LockAppointmentRequestAsync(
            string assigningAuthority,
            string patientId,
            string systemId,
            string requestId);


        /// <summary>
        /// Un-locks appointment request such that it can once again be disposed from another source.
        /// </summary>
        /// <param name="assigningAuthority">The EDIPI assigning authority (should always be EDIPI, null passed in for assignment)</param>
        /// <param name="patientId">The patient's EDIPI</param>
        /// <param name="systemId">The patient's VISTA site ID</param>
        /// <param name="requestId">The appointment request id</param>
        /// <returns></returns>
        Task UnLockAppointmentRequestAsync(string assigningAuthority, string patientId, string systemId,
            string requestId);

        /// <summary>
        /// The patient is found by assigning authority and id at one site, and the result comes
        /// back as a string.
        /// </summary>
        Task<string> GetPatientDFN(string assigningAuthority, string patientId, string siteCode);


        /// <summary>
        ///Marks the VAOS request booked.
        /// </summary>
        /// <param name="vaosRequest">The vaos request.</param>
        /// <param name="apptDateTime">The appt date time.</param>
        /// <param name="detCode">The detail code.</param>
        /// <returns></returns>
        Task<bool> MarkVaosRequestBookedAsync(AppointmentRequest vaosRequest, string apptDateTime, NameValue detCode);




        /// <summary>
        /// Uses the same four identifiers as lock and unlock, plus the site code.
        /// </summary>
        Task<List<AppointmentRequestMessage>> GetAppointmentRequestMessages(
            string assigningAuthority,
            string patientId,
            string systemId,
            string requestId, string siteCode);


        /// <summary>
        /// Sends one message; nothing is returned, so a failure can only show up as an exception.
        /// </summary>
        Task SendAppointmentRequestMessage(
            string assigningAuthority, 
            string patientId, 
            string systemId,
            string requestId,
            SendAppointmentRequestMessage message);

        /// <summary>
        /// Takes no site code, unlike the calls that read messages.
        /// </summary>
        Task MarkAppointmentRequestMessagesRead(
            string assigningAuthority,
            string patientId,
            string systemId,
            string requestId);

        /// <summary>
        /// Dispositions the request.
        /// </summary>
        /// <param name="assigningAuthority">The assigning authority.</param>
        /// <param name="patientId">Thepatient's EDIPI.</param>
        /// <param name="systemId">The patient's VISTA site ID.</param>
        /// <param name="requestId">The request id.</param>
        /// <param name="detCode">The detail code.</param>
        /// <returns></returns>
        Task<bool> DispositionRequestAsync(
            string assigningAuthority,
            string patientId,
            string systemId,
            string requestId,
            string siteCode,
            NameValue detCode);
    }
}
