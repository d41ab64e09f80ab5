/*
 * Exposes the results of a service call as get-only members: the service name, a
 * ServiceRequestStatus, message strings and an untyped response object. Consumers can read these
 * through this interface but cannot set them.
 */
using System.Collections.Generic;
using BELBERIA.Domain.Entities.ServiceRequest;

namespace BELBERIA.Domain.Interfaces
{
    public interface IServiceResponse
    {
        string ServiceName { get; }
        ServiceRequestStatus Status { get; }
        List<string> Messages { get; }
        object ResponseObject { get; }
    }
}
