using System;
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.DataAccess.Services
{
    public partial class DataAccessService
    {
        public IEnumerable<Provider> GetProvidersByClinic(string clinicIen) { throw new NotImplementedException(); }
        public IList<SchdResource> GetSdecHResources(string hospitalLocation) { throw new NotImplementedException(); }
    }
}
