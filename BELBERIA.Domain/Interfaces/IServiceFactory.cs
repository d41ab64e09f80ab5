/*
 * Looks up a service by name; Contains lets callers test a name before asking for it.
 */
using BELBERIA.Domain.Entities.ServiceRequest;

namespace BELBERIA.Domain.Interfaces
{
    public interface IServiceFactory
    {
        IService GetService(string serviceName);
        bool Contains(string serviceName);
    }
}
