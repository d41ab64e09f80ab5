using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using ClinSchd.Infrastructure.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BELBERIA.Domain.Entities.Validation;

namespace BELBERIA.Data.VistaRpc.Util
{
    public static class ValidatedDeserializer
    {
        /// <summary>
        /// Calls a JSON remote procedure and reads its list of T: the list under the key T names
        /// with [JsonObject] (e.g. "ApptReq"), or else the reply's first list other than "Error".
        /// An "Error" list in the reply sets RootError and is copied into ParsingErrors; a record
        /// that fails its DataAnnotations is left out and its messages added to ParsingErrors.
        /// </summary>
        public static JsonParseResults<T> CallVistaRpcJson<T>(string rpcName, List<string> parameters)
        {
            var results = new JsonParseResults<T>();
            var reply = OVIDDataTableRepository.Instance.CallVistaRpcJson(rpcName, parameters);

            if (reply["Error"] is JArray errors && errors.Count > 0)
            {
                results.RootError = true;
                results.ParsingErrors.AddRange(errors.Select(error => error.ToString()));
            }

            var key = typeof(T).GetCustomAttribute<JsonObjectAttribute>()?.Id;
            var records = key != null
                ? reply[key] as JArray
                : reply.Properties().Where(p => p.Name != "Error").Select(p => p.Value).OfType<JArray>().FirstOrDefault();

            foreach (var record in records ?? new JArray())
            {
                var parsed = record.ToObject<T>();
                var validationResults = new List<ValidationResult>();
                if (Validator.TryValidateObject(parsed, new ValidationContext(parsed), validationResults, true))
                    results.ParsedObjects.Add(parsed);
                else
                    results.ParsingErrors.AddRange(validationResults.Select(result => result.ErrorMessage));
            }

            return results;
        }
    }
}
