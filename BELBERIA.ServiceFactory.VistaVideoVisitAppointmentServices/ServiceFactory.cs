using System;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.VistaVideoVisitAppointmentServices
{
    /// <summary>
    /// This object creates services within this Service Factory
    /// </summary>
    public class ServiceFactory : IServiceFactory
    {
        /// <summary>
        /// The gateway is considered a service and it is injected into the ServiceFactory
        /// </summary>
        private readonly object _gateway;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gateway">Set to a the gateway used by it's services</param>
        public ServiceFactory(Object gateway)
        {
            _gateway = gateway;
        }

        /// <summary>
        /// Returns a service referenced by name
        /// </summary>
        /// <param name="serviceName">The name of the service to return</param>
        public IService GetService(string serviceName)
        {
            // The service class must live in the ".Services" sub-namespace of this factory and in
            // this assembly, since Type.GetType with a name not qualified by assembly only
            // searches the calling assembly and mscorlib; an unknown name yields null and
            // CreateInstance then throws.
            Type type = System.Type.GetType(this.GetType().Namespace + ".Services." + serviceName);
            // The gateway is passed as the only constructor argument, so every service needs a
            // public constructor whose parameter type the gateway object can be given to.
            return (IService)Activator.CreateInstance(type, _gateway);
        }

        /// <summary>
        /// Contains is used to verify if requested service can be supported by this factory
        /// </summary>
        public bool Contains(string serviceName)
        {
            Type type = System.Type.GetType(this.GetType().Namespace + ".Services." + serviceName);

            // Uses the same name lookup as GetService, so a true result means GetService can find
            // the type.
            return (type != null) ? true : false;
            
        }
    }
}
