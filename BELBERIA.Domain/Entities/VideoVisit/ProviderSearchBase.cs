/*
 * Holds a provider search result, mapping the JSON property Provider onto the Providers list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.VideoVisit
{
    [JsonObject("Root")]
    public class ProviderSearchBase : JsonErrorAbstract
    {
        [JsonProperty("Provider")]
        public List<VideoVisitProvider> Providers { get; set; }
    }
}
