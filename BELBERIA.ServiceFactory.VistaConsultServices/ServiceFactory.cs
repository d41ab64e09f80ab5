namespace BELBERIA.ServiceFactory.VistaConsultServices
{
    using BELBERIA.Domain.Interfaces;
    /// <summary>
    /// Provide a service call for the patient consult appointment requests.
    /// </summary>
    public class ServiceFactory : IServiceFactory
    {
        private readonly object _gateway;

        /// <summary>
        ///  Constructs the ServiceFactory object.
        /// </summary>
        public ServiceFactory(object gateway)
        {
            _gateway = gateway;
        }
        /// <summary>
        /// Creates specific service implementations.
        /// </summary>
        /// <returns>An IService Object.</returns>
        public IService GetService(string serviceName)
        {
            return (IService)System.Activator.CreateInstance(
                System.Type.GetType(GetType().Namespace + ".Services." + serviceName),
                _gateway);
        }
        /// <summary>
        /// Indicates whether this is a supported service or not.
        /// </summary>
        public bool Contains(string serviceName)
        {
            return System.Type.GetType(GetType().Namespace + ".Services." + serviceName) != null;
        }
    }
}
