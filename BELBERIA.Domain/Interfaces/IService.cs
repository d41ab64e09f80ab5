/*
 * Declares a runnable service that carries a settable list of authorized role strings.
 */
using System.Collections.Generic;

namespace BELBERIA.Domain.Interfaces
{
    public interface IService
    {
        List<string> AuthorizedRoles { get; set; }
        IServiceResponse Execute(IServiceRequest request);
    }
}
