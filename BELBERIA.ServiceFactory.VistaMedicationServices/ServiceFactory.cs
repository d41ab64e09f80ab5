/*
 * Builds services by name, appending the name to this namespace plus ".Services." and constructing
 * that type with the stored gateway.
 */
using System;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.VistaMedicationServices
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
            // An unknown name makes Type.GetType return null and CreateInstance throw, so check
            // Contains first.
            return (IService)Activator.CreateInstance(Type.GetType(GetType().Namespace + ".Services." + serviceName), _gateway);
        }

        public bool Contains(string serviceName)
        {
            return Type.GetType(GetType().Namespace + ".Services." + serviceName) != null;
        }
    }

}
