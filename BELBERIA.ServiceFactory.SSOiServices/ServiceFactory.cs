/*
 * Builds services by name through reflection, resolving the namespace of this class plus
 * ".Services." plus the name with Type.GetType. Each resolved type gets the gateway given to this
 * constructor. Contains runs the same lookup without creating anything.
 */
using System;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.SSOiServices
{
    /// <summary>
    /// Service factory.
    /// </summary>
    public class ServiceFactory : IServiceFactory
    {
        private readonly object _gateway;

        public ServiceFactory(object gateway)
        {
            _gateway = gateway;
        }

        public IService GetService(string serviceName)
        {
            var serviceType = Type.GetType(GetType().Namespace + ".Services." + serviceName);
            // An unresolved name gives a null type here, so check Contains first; the resolved
            // type must take the gateway in a constructor and implement IService.
            return (IService)Activator.CreateInstance(serviceType, _gateway);
        }

        public bool Contains(string serviceName)
        {
            Type serviceType = Type.GetType(GetType().Namespace + ".Services." + serviceName);
            return serviceType != null;
        }
    }
}
