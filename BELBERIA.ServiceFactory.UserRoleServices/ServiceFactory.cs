/*
 * Creates a service object from a class name by looking for that name in the Services
 * sub-namespace of this factory's own namespace. It builds the object with the gateway the factory
 * was given. Contains does the same lookup without building anything, so callers can check a name
 * first.
 */
#region

using System;
using BELBERIA.Domain.Interfaces;

#endregion

namespace BELBERIA.ServiceFactory.UserRoleServices
{
    /// <summary>
    /// Resolves services by class name within this namespace's Services sub-namespace, so
    /// "CreateUserRole" maps to
    /// BELBERIA.ServiceFactory.UserRoleServices.Services.CreateUserRole.
    /// </summary>
    public class ServiceFactory : IServiceFactory
    {
        /// <summary>
        /// Passed unchanged to every service this factory builds.
        /// </summary>
        private readonly object _gateway;

        public ServiceFactory(object gateway)
        {
            _gateway = gateway;
        }

        public IService GetService(string serviceName)
        {
            // Type.GetType with a name that has no assembly part searches only the calling
            // assembly and the core library. The services must therefore be compiled into this
            // assembly.
            var type = Type.GetType(GetType().Namespace + ".Services." + serviceName);
            // Activator picks the constructor that fits the gateway's runtime type. An unknown
            // name leaves type null, and this call then throws.
            return (IService)Activator.CreateInstance(type, _gateway);
        }

        public bool Contains(string serviceName)
        {
            var type = Type.GetType(GetType().Namespace + ".Services." + serviceName);
            return type != null;
        }
    }
}
