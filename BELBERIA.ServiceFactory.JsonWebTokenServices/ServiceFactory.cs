/*
 * Builds services by name: each name is mapped to a class in the Services namespace under this
 * factory's namespace, and that class is constructed with the shared gateway object.
 */
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.JsonWebTokenServices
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
            // For "GetJsonWebToken" this resolves
            // BELBERIA.ServiceFactory.JsonWebTokenServices.Services.GetJsonWebToken; an unknown
            // name yields null and CreateInstance then throws, which Contains lets callers check
            // beforehand.
            var thisType = System.Type.GetType(GetType().Namespace + ".Services." + serviceName);
            return (IService) System.Activator.CreateInstance(thisType, _gateway);
        }

        public bool Contains(string serviceName)
        {
            var thisType = System.Type.GetType(GetType().Namespace + ".Services." + serviceName);
            return thisType != null;
        }
    }
}
