/*
 * Declares the single entry point that takes an IServiceRequest and returns an IServiceResponse.
 */
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;


namespace BELBERIA.Domain.Interfaces
{
    public interface IRequestHandler
    {
        IServiceResponse ProcessRequest(IServiceRequest request);
    }
}
