/*
 * Reads the root's "NeedInsuranceVerification" object into a public field, which stays null when
 * that key is absent.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.Patient.Responses
{
    [JsonObject("Root")]
    public class GetInsuranceValidationResponseRoot: JsonErrorAbstract
    {
        [JsonProperty("NeedInsuranceVerification")]
        public GetInsuranceValidationResponse InsuranceValidation;
    }
}
