using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using BELBERIA.Domain.Entities.VideoVisit;

namespace BELBERIA.Data.VistaRpc.Mappers
{
    public static class VideoVisitProviderMapper
    {
        /// <summary>
        /// Reads a provider reply in the form the provider search gives ({"Provider":[...]}); an
        /// empty reply, as when no provider was stored, gives an empty list.
        /// </summary>
        public static IEnumerable<VideoVisitProvider> MapSearchVideoVisitProvidersRpc(string rpcReply)
        {
            if (string.IsNullOrWhiteSpace(rpcReply))
                return new List<VideoVisitProvider>();

            return JObject.Parse(rpcReply).ToObject<ProviderSearchBase>().Providers ?? new List<VideoVisitProvider>();
        }
    }
}
