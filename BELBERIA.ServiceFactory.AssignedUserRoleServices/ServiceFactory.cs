/*
 * Maps a service name to a class in the Services namespace beneath this factory's own namespace,
 * and builds that class with the gateway object stored at construction.
 */
using System;
using System.Runtime.CompilerServices;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.AssignedUserRoleServices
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
            // For "Hello" the lookup name is
            // BELBERIA.ServiceFactory.AssignedUserRoleServices.Services.Hello. An unknown name
            // yields null, which CreateInstance rejects, while Contains reports the same case as
            // false.
            var serviceType = Type.GetType(GetType().Namespace + ".Services." + serviceName);
            return (IService)Activator.CreateInstance(serviceType, new[] { _gateway });
        }

        public bool Contains(string serviceName)
        {
            var serviceType = Type.GetType(GetType().Namespace + ".Services." + serviceName);
            return serviceType != null;
        }
    }
}
