/*
 * Maps a service name to a class of that name in the Services sub-namespace, creates it by
 * reflection and passes it the one gateway object this factory holds.
 */
using System;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.VistaAppointmentRequestServices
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
            // Example: "GetAppointmentRequests" resolves to
            // BELBERIA.ServiceFactory.VistaAppointmentRequestServices.Services.GetAppointmentRequests,
            // whose constructor must take the single gateway argument.
            return (IService)Activator.CreateInstance(Type.GetType(GetType().Namespace + ".Services." + serviceName), _gateway);
        }

        public bool Contains(string serviceName)
        {
            // Uses the same name rule as GetService, so true means only that the type was found,
            // not that it implements IService.
            return (Type.GetType(GetType().Namespace + ".Services." + serviceName) != null);
        }
    }
}
