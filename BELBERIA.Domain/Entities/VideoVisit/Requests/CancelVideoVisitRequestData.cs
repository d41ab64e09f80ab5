/*
 * Carries the inputs for cancelling a video visit. The patient ICN, visit id and token are
 * required under data-annotation validation, while CancelledByClinic is optional and may stay
 * null.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class CancelVideoVisitRequestData
    {
        [Required]
        public string PatientIcn { get; set; }

        [Required]
        public string VideoVisitId { get; set; }

        [Required]
        public string JsonWebToken { get; set; }

        public bool? CancelledByClinic { get; set; }

        /// <summary>
        /// Lets binders and serializers create an empty instance and then set its properties.
        /// </summary>
        public CancelVideoVisitRequestData() { }

        public CancelVideoVisitRequestData(string patientIcn, string videoVisitId, string jsonWebToken, bool? cancelledByClinic)
        {
            this.PatientIcn = patientIcn;
            this.VideoVisitId = videoVisitId;
            this.JsonWebToken = jsonWebToken;
            this.CancelledByClinic = cancelledByClinic;
        }
    }
}
