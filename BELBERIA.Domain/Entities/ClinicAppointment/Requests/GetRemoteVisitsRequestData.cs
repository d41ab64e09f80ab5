/*
 * Takes the same three required inputs as the demographics request (a division or station id, a
 * Dfn and a JWT), here for a remote-visits lookup.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.ClinicAppointment.Requests
{
    public class GetRemoteVisitsRequestData
    {
        [Required]
        public string DivisionOrStationId { get; set; }
        [Required]
        public string Dfn { get; set; }
        [Required]
        public string Jwt { get; set; }

        public GetRemoteVisitsRequestData(string divisionOrStationId, string dfn, string jwt)
        {
            DivisionOrStationId = divisionOrStationId;
            Dfn = dfn;
            Jwt = jwt;
        }
    }
}
