/*
 * Maps a service name to a class in the Services sub-namespace by reflection and builds it with
 * the shared gateway. Contains lets callers test a name first, because GetService throws when no
 * class matches.
 */
using System;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentServices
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
            // For "CreateWalkIn" this asks Type.GetType for
            // BELBERIA.ServiceFactory.VistaAppointmentServices.Services.CreateWalkIn. A name that
            // is not assembly-qualified is only looked up in the calling assembly and mscorlib.
            Type serviceType = Type.GetType(GetType().Namespace + ".Services." + serviceName);
            return (IService) Activator.CreateInstance(serviceType, _gateway);
        }

        public bool Contains(string serviceName)
        {
            Type serviceType = Type.GetType(GetType().Namespace + ".Services." + serviceName);
            return serviceType != null;
        }
    }
}
