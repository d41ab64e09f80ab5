/*
 * A successful service call's result, marked success. Messages starts as an empty list, not null,
 * and ResponseObject holds the value passed, or null from the one-argument constructor.
 */
using System.Collections.Generic;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.Domain.Entities.ServiceRequest
{
    public class ServiceSuccessResponse : IServiceResponse
    {
        public string ServiceName { get; private set; }
        public ServiceRequestStatus Status { get; private set; }
        public List<string> Messages { get; private set; }
        public object ResponseObject { get; private set; }

        public ServiceSuccessResponse(string serviceName) : this(serviceName, null)
        {
        }

        public ServiceSuccessResponse(string serviceName, object value)
        {
            ServiceName = serviceName;
            Status = ServiceRequestStatus.success;
            Messages = new List<string>();
            ResponseObject = value;
        }
    }
}
