/*
 * A failed service call's result. It is marked error, and ResponseObject is never set, so it stays
 * null.
 */
using System.Collections.Generic;
using BELBERIA.Domain.Interfaces;

namespace BELBERIA.Domain.Entities.ServiceRequest
{
    /// <summary>
    /// A failed request: no response object, the reasons in Messages.
    /// </summary>
    public class ServiceErrorResponse : IServiceResponse
    {
        public string ServiceName { get; private set; }
        public ServiceRequestStatus Status { get; private set; }
        public List<string> Messages { get; private set; }
        public object ResponseObject { get; private set; }

        /// <summary>
        /// One message becomes a one-element list, so Messages is never null from this constructor.
        /// </summary>
        public ServiceErrorResponse(string serviceName, string error) : this(serviceName, new List<string> { error })
        {
        }

        public ServiceErrorResponse(string serviceName, List<string> messages)
        {
            ServiceName = serviceName;
            Status = ServiceRequestStatus.error;
            // The caller's list is held as given, so adding to it afterwards changes these
            // messages.
            Messages = messages;
        }
    }
}
