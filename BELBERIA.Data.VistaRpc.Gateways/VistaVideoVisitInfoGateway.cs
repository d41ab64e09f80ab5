/*
 * Reads and stores video visit data in VistA: the last selected provider, provider searches, the
 * patient ICN and the details used to make a video visit appointment. Replies from string RPCs are
 * treated as failures when they contain "-1" and raise RPCException. JSON RPCs are deserialized
 * into a base type, and a non-null Errors value on it becomes an exception with the messages
 * joined by newlines. GetVistaVideoVisitInfo also rewrites the site time zone before returning.
 */
using ClinSchd.Infrastructure.Models;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using BELBERIA.Data.VistaRpc.Mappers;
using BELBERIA.Data.VistaRpc.Util;
using BELBERIA.Domain.Entities.Abstracts;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Entities.VideoVisit.Enums;
using BELBERIA.Domain.Interfaces.GatewayInterfaces;

namespace BELBERIA.Data.VistaRpc.Gateways
{
    public class VistaVideoVisitInfoGateway : IVistaVideoVisitInfoGateway
    {
        private OVIDDataTableRepository _adt;
        public VistaVideoVisitInfoGateway()
        {
            _adt = OVIDDataTableRepository.Instance;
        }

        public string StoreLastSelectedProvider(string identifier, string providerIen)
        {
            // Sends the identifier and the provider IEN as a pair; on success the RPC's raw reply
            // string is returned.
            var parms = new List<string>() { identifier, providerIen };
            var result = _adt.CallVistaRpcString("SDEC SPACEBAR", parms, false);
            if (result.Contains("-1"))
            {
                throw new RPCException(result);
            }
            return result;
        }

        public VideoVisitProvider GetLastSearchedVideoVisitProvider()
        {
            // No arguments are sent; the reply string is parsed by VideoVisitProviderMapper, and
            // only the first mapped provider is returned, or the default when the list is empty.
            var parms = new List<string>() { };
            var result = _adt.CallVistaRpcString("SDEC SPACEBAR VVS PRO", parms, false);
            if (result.Contains("-1"))
            {
                throw new RPCException(result);
            }
            var providerList = VideoVisitProviderMapper.MapSearchVideoVisitProvidersRpc(result);
            return providerList.FirstOrDefault();
        }

        public VistaVideoVisitInfo GetVistaVideoVisitInfo(string patientIen, string clinicIen, string appointmentDateTime)
        {
            var parms = new List<string>() { patientIen, clinicIen, appointmentDateTime};
            var vistaResult = _adt.CallVistaRpcJson("SDEC GETVVSMAKEINFO JSON", parms, false);
            var info = vistaResult.ToObject<VistaVideoVisitInfoBase>();
            if (info.Errors != null) throw new System.Exception(string.Join("\n", info.Errors));

			// The following block is needed to ensure dates for Arizonans using Observed Time are displayed correctly on mobile devices
			string arizona = Domain.Entities.VideoVisit.Enums.TimeZoneEnums.ARIZONA.ToString().ToUpper();
			// The zone is replaced with mountain only when the site zone is Arizona and the
			// exception flag is exactly "1". Both sides of the zone comparison are uppercased.
			if (info?.VistaVideoVisitInfo?.SystemInfo?.Timezone?.ToUpper() == arizona && info?.VistaVideoVisitInfo?.SystemInfo?.TimeZoneException == "1")
			{
				// Stored as the uppercased member name, which matches the uppercased form the
				// check above compared against.
				string mountain = Domain.Entities.VideoVisit.Enums.TimeZoneEnums.MOUNTAIN.ToString()?.ToUpper();
				info.VistaVideoVisitInfo.SystemInfo.Timezone =mountain;
			}
            // Callers receive only the nested info, not the wrapper holding Errors; a null wrapper
            // yields an empty VistaVideoVisitInfo.
            return info != null ? info.VistaVideoVisitInfo : new VistaVideoVisitInfo();
        }

        public List<VideoVisitProvider> SearchVistaVideoVisitProviders(string searchString)
        {
            var parms = new List<string>() { searchString};
            var vistaResult = _adt.CallVistaRpcJson("SDEC SEARCH VVS PROVIDERS JSON", parms, false);
            var providers = vistaResult.ToObject<ProviderSearchBase>();
            if (providers.Errors != null) throw new System.Exception(string.Join("\n", providers.Errors));
            // A reply with no providers yields an empty list rather than null.
            return providers.Providers ?? new List<VideoVisitProvider>();
        }

        public string GetPatientIcn(string patientIen)
        {
            var parms = new List<string>() { patientIen};
            // Single-argument lookup; the reply is returned as-is unless it contains "-1".
            var result = _adt.CallVistaRpcString("SDEC GET ICN", parms, false);
            if (result.Contains("-1"))
            {
                throw new RPCException(result);
            }
            return result;
        }
    }
}
