/*
 * Base for JSON root objects; the "Error" key fills Errors, which stays null when the key is
 * absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BELBERIA.Domain.Entities.Abstracts
{
    public abstract class JsonErrorAbstract
    {
        [JsonProperty("Error")]
        public List<string> Errors { get; set; }
    }
}
