/*
 * Reads the "Flag" key as a string rather than a bool, so callers compare its text.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.ClinicAppointment.Responses
{
    public class IsServiceSpecialtyMentalHealthResponse: JsonErrorAbstract
    {
        [JsonProperty("Flag")]
        public string IsServiceSpecialtyMentalHealth;
    }
}
