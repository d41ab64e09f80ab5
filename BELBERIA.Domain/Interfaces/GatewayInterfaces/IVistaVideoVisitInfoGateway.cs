/*
 * Declares VistA lookups for video visits: visit info for a patient, clinic and appointment time,
 * and a provider search with recall of the last searched provider. It also stores a selected
 * provider and converts a patient IEN to an ICN string.
 */
using System.Collections.Generic;
using BELBERIA.Domain.Entities.VideoVisit;

namespace BELBERIA.Domain.Interfaces.GatewayInterfaces
{
    public interface IVistaVideoVisitInfoGateway
    {
        VistaVideoVisitInfo GetVistaVideoVisitInfo(string patientIen, string clinicIen, string appointmentDateTime);
        List<VideoVisitProvider> SearchVistaVideoVisitProviders(string searchString);
        VideoVisitProvider GetLastSearchedVideoVisitProvider();
        string GetPatientIcn(string patientIen);
        string StoreLastSelectedProvider(string identifier, string providerIen);
    }
}
