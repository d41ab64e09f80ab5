using BELBERIA.Domain.Interfaces;

namespace BELBERIA.Domain.Entities.ServiceRequest
{
    /// <summary>
    /// A named request for a service; RequestingUsername is what the authorizer checks roles
    /// against.
    /// </summary>
    public class ServiceRequest : IServiceRequest
    {
        public string Name { get; set; }
        public object RequestObject { get; set; }
        public string RequestingUsername { get; set; }

        public ServiceRequest(string name, object requestObject)
        {
            Name = name;
            RequestObject = requestObject;
        }
    }
}
