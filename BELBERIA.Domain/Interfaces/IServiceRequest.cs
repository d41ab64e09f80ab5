/*
 * Carries a service name, the requesting username, and an untyped payload that the service must
 * cast to the type it expects.
 */
namespace BELBERIA.Domain.Interfaces
{
    public interface IServiceRequest
    {
        string Name { get; set; }
        object RequestObject { get; set; }
        string RequestingUsername { get; set; }
    }

}
