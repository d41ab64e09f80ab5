using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.DataAccess.Services
{
    /// <summary>
    /// The screens' back-end calls: each member calls its RPC (named in Keys.RpcCalls) through
    /// the data layer and maps the reply into the models the callers read. The members are kept
    /// in one file per family of calls.
    /// </summary>
    public partial class DataAccessService : IDataAccessService
    {
        private static OVIDDataTableRepository Repository
        {
            get { return OVIDDataTableRepository.Instance; }
        }
    }
}
