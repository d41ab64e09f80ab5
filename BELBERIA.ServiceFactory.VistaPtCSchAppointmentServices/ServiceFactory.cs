namespace BELBERIA.ServiceFactory.VistaPtCSchAppointmentServices
{
    using BELBERIA.Domain.Interfaces;
    /// <summary>
    /// Provide a service call for the patient cancellation and scheduling appointments.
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
            // The class is looked up by name as "<this namespace>.Services.<serviceName>" and must
            // have a public constructor taking one gateway argument. An unknown name makes
            // Type.GetType return null, which Activator.CreateInstance rejects.
            return (IService)System.Activator.CreateInstance(
                System.Type.GetType(GetType().Namespace + ".Services." + serviceName),
                _gateway);
        }
        /// <summary>
        /// Indicates whether this is a supported service or not.
        /// </summary>
        public bool Contains(string serviceName)
        {
            // Type.GetType without an assembly name searches only the calling assembly and
            // mscorlib, so services must live in this assembly.
            return System.Type.GetType(GetType().Namespace + ".Services." + serviceName) != null;
        }
    }
}
