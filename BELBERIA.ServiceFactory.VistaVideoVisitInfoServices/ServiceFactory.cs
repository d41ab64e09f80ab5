using System;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.VistaVideoVisitInfoServices
{
    /// <summary>
    /// Provides services, which do what ever they do, for a specific business object. 
    /// </summary>
    public class ServiceFactory : IServiceFactory
    {
        #region Fields / Constructors

        private readonly object _gateway;

        public ServiceFactory(Object gateway)
        {
            this._gateway = gateway;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the specified service and returns it.
        /// </summary>
        /// <param name="serviceName">The name of the Service.</param>
        public IService GetService(string serviceName)
        {
            // The service class must sit in the ".Services" sub-namespace of this factory and in
            // an assembly Type.GetType can resolve from a bare name; an unknown name yields null,
            // so check Contains first.
            var type = Type.GetType(this.GetType().Namespace + ".Services." + serviceName);
            // Each service needs a public constructor taking one object, which receives the shared
            // gateway.
            return (IService)Activator.CreateInstance(type, new Object[] { this._gateway });
        }

        /// <summary>
        /// Determines if the factory contains the given service.
        /// </summary>
        /// <param name="serviceName">The name of the service to check for.</param>
        public bool Contains(string serviceName)
        {
            // A name is found only if the type resolves; it is not checked to implement IService.
            var type = Type.GetType(this.GetType().Namespace + ".Services." + serviceName);
            return type != null;
        }

        #endregion
    }
}
