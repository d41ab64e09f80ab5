/*
 * Maps the "YesNo" key onto IsValidated, kept as a raw string.
 */
using Newtonsoft.Json;

namespace BELBERIA.Domain.Entities.Patient.Responses
{
    [JsonObject("NeedInsuranceVerification")]
    public class GetInsuranceValidationResponse
    {
        [JsonProperty("YesNo")]
        public string IsValidated { get; set; }
    }
}
