/*
 * Resolves a service class by name from the Services sub-namespace through reflection and builds
 * it with the gateway object this factory was given.
 */
using System;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.ServiceFactory.VideoVisitsServices
{
    public class ServiceFactory: IServiceFactory
    {

        private readonly object _gateway;

        public ServiceFactory(object gateway)
        {
            _gateway = gateway;
        }

        public IService GetService(string serviceName)
        {
            // A name that is not assembly-qualified is looked up only in the calling assembly and
            // mscorlib. An unknown name gives null, and CreateInstance then throws; Contains runs
            // the same lookup without building anything.
            var type = Type.GetType(GetType().Namespace+".Services."+serviceName);
            return (IService) Activator.CreateInstance(type, _gateway);
        }

        public bool Contains(string serviceName)
        {
            var type = Type.GetType(GetType().Namespace+".Services."+serviceName);
            return type != null;
        }

    }
}
