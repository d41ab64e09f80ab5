/*
 * Holds the appointment id, patient ICN and JWT for fetching one video visit.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class GetVideoVisitByIdRequestData
    {
        [Required] public string ApptId { get; set; }
        [Required] public string PatientICN { get; set; }
        [Required] public string Jwt { get; set; }
        /// <summary>
        /// Not set by the constructor and not Required, so it stays null unless assigned later.
        /// </summary>
        public string AssigningAuthority { get; set; }

        public GetVideoVisitByIdRequestData(string apptId, string patientIcn, string jwt)
        {
            ApptId = apptId;
            PatientICN = patientIcn;
            Jwt = jwt;
        }
    }
}
