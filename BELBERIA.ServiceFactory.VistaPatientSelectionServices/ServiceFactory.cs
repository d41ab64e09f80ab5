/*
 * Builds services by name through reflection, looking in the Services sub-namespace and passing
 * every service the same gateway object given to the factory.
 */
using System;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.VistaPatientSelectionServices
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
            // An unknown name makes Type.GetType return null and CreateInstance throw, so callers
            // can check Contains first, which does the same lookup.
            return (IService)Activator.CreateInstance(Type.GetType(GetType().Namespace + ".Services." + serviceName), _gateway);
        }

        public bool Contains(string serviceName)
        {
            return Type.GetType(GetType().Namespace + ".Services." + serviceName) != null;
        }
    }
}
