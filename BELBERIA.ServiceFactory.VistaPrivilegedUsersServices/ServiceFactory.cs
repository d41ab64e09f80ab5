/*
 * Maps a service name to a class in this assembly's Services namespace and creates it, passing
 * along the gateway the factory holds.
 */
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using System;

namespace BELBERIA.ServiceFactory.VistaPrivilegedUsersServices
{
    public class ServiceFactory : IServiceFactory
    {
        private readonly object _gateway;
        public ServiceFactory(object gateway)
        {
            _gateway = gateway;
        }

        public IService GetService(string serviceName)
        {
            // An unknown name gives null here and CreateInstance throws; Contains makes the same
            // lookup without throwing.
            return (IService) Activator.CreateInstance(
                Type.GetType(this.GetType().Namespace + ".Services." + serviceName), _gateway);
        }

        public bool Contains(string serviceName)
        {
            return Type.GetType(this.GetType().Namespace + ".Services." + serviceName) != null;
        }
    }
}
