/*
 * Empty request type with no properties, so it carries no data.
 */
namespace BELBERIA.Domain.Entities.VideoVisit.Requests
{
    public class GetLastSearchedVideoVisitProviderRequestData
    {
    }
}
