using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ClinSchd.Infrastructure;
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

        /// <summary>The reply as a table; an error reply ("-1^text") raises its text.</summary>
        private static DataTable Table(string rpcName, List<string> parameters)
        {
            var table = Repository.callOVIDRPC(rpcName, parameters);
            if (table.Columns.Contains("RPCERRORTEXT"))
                throw new RPCException(rpcName + ": " + table.Rows[0]["RPCERRORTEXT"]);
            return table;
        }

        private static DataTable Table(string rpcName, params string[] parameters)
        {
            return Table(rpcName, parameters.ToList());
        }

        /// <summary>The cache's entry under the key, loaded again when missing or stale.</summary>
        private static DataTableCache Cached<TKey>(Dictionary<TKey, DataTableCache> cache, TKey key, Func<DataTableCache> load)
        {
            lock (cache)
            {
                DataTableCache entry;
                if (!cache.TryGetValue(key, out entry) || entry.IsStale)
                    cache[key] = entry = load();
                return entry;
            }
        }
    }
}
