/*
 * Wraps one ADTDataRepository behind a lazily created shared instance and turns its RPC replies
 * into DataTables, strings, jagged arrays or JSON. Each call method replaces null parameters with
 * empty strings, sets the repository's IsSingleValueReturn flag, makes the call and converts the
 * reply, all under one lock so the flag and the call that reads it stay paired. Login methods
 * record the returned user ID and, on success, copy the credentials into the static Keys holders.
 * Tabular replies go through PopulateDataTable, which takes the first row as column names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ClinSchd.Infrastructure.TraceLogLibrary;
using Newtonsoft.Json.Linq;

namespace ClinSchd.Infrastructure.Models
{
    public class OVIDDataTableRepository : IDisposable
    {
        private ADTDataRepository _dataRepo;

        public static System.Windows.Controls.Grid Container { get; set; }
        static object _lock = new object();

        // Singleton instance
        private static OVIDDataTableRepository _instance;

        /// <summary>
        /// True whenever the repository reports no logged-in session, so callers can decide to show
        /// a login prompt.
        /// </summary>
        public static bool LoginDialogShow
        {
            get { return !ADTDataRepository.IsLoggedIn; }
        }

        public static OVIDDataTableRepository Instance
        {
            get
            {
                // Checked once without the lock and again inside it, so two threads racing here
                // still create just one instance.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                            _instance = new OVIDDataTableRepository();
                    }
                }

                return _instance;
            }
        }
        /// <summary>
        /// Set by each LoginUser call; null means the last login failed.
        /// </summary>
        public string UserID { get; set; }

        #region Constructor...

        /// <summary>
        /// Serializes calls into _dataRepo: each call method sets the shared IsSingleValueReturn
        /// flag and then calls, and without this lock another thread could change the flag in
        /// between.
        /// </summary>
        private object _adtLock = new object();

        public OVIDDataTableRepository()
        {
            _dataRepo = new ADTDataRepository();
        }

        #endregion

        public void UserInfoLogout()
        {
            this._dataRepo.Logout();
        }

        /// <summary>
        /// Success is judged only by a non-null user ID; szErrorMsg ends up holding whatever
        /// message the repository returns.
        /// </summary>
        public bool LoginUser(String accessCode, String verifyCode, out String szErrorMsg)
        {
            szErrorMsg = "";
            this.UserID = _dataRepo.LoginUser(accessCode, verifyCode, out szErrorMsg);

            if (this.UserID != null)
            {
                ClinSchd.Infrastructure.Keys.LoggedInUserAccessCode = accessCode;
                ClinSchd.Infrastructure.Keys.LoggedInUserVerifyCode = verifyCode;
            }

            return this.UserID != null;
        }

        /// <summary>
        /// Token variant of login; on success only the token is recorded in Keys.
        /// </summary>
        public bool LoginUser(String token, out String szErrorMsg)
        {
            szErrorMsg = "";
            this.UserID = _dataRepo.LoginUser(token, out szErrorMsg);

            if (this.UserID != null)
            {
                ClinSchd.Infrastructure.Keys.LoggedInUserTokenCode = token;
            }

            return this.UserID != null;
        }

        /// <summary>
        /// Turns a jagged reply into a string-typed table whose columns come from the first
        /// non-null row; a null reply yields null, which the callers swap for an empty table.
        /// </summary>
        private static DataTable PopulateDataTable(string[][] data_res)
        {
            if (data_res == null)
                return null;

            DataTable table = new DataTable();
            try
            {
                try
                {
                    // An error reply is recognised by RPCERRORTEXT in the second slot of the first
                    // row; if the first row is missing or too short, the exception is swallowed
                    // and normal parsing runs, so an empty reply gives an empty table.
                    if (data_res[0][1] == "RPCERRORTEXT")
                    {
                        int line = 0;
                        foreach (string[] saTempRes in data_res)
                        {
                            if (saTempRes == null) { continue; }

                            if (line == 0)
                            {
                                foreach (string saTemp in saTempRes)
                                {
                                    table.Columns.Add(saTemp, typeof(string));
                                }
                                // line becomes 1 after the header and never changes again, so
                                // every later non-null row is added as a row of the error table.
                                line += 1;
                            }
                            else if (line == 1)
                            {
                                DataRow row = table.NewRow();

                                for (int i = 0; i < saTempRes.Length; i++)
                                {
                                    row[i] = saTempRes[i];
                                }

                                table.Rows.Add(row);
                            }
                            else
                            {
                                line++;
                            }
                        }
                        return table;
                    }
                }
                catch (Exception) {}

                // Normal replies skip the two non-null rows after the header: for rows header, a,
                // b, c, d, x goes 0 to 1 to 2 to 3, and only c and d become table rows.
                int x = 0;

                foreach (string[] saTempRes in data_res)
                {
                    if (saTempRes == null) { continue; }

                    if (x == 0)
                    {
                        foreach (string saTemp in saTempRes)
                        {
                            table.Columns.Add(saTemp, typeof(string));
                        }
                        x += 1;
                    }
                    else if (x > 2)
                    {
                        DataRow row = table.NewRow();

                        // A data row with more entries than there are header columns throws here,
                        // which the outer catch reports.
                        for (int i = 0; i < saTempRes.Length; i++)
                        {
                            row[i] = saTempRes[i];
                        }

                        table.Rows.Add(row);
                    }
                    else
                    {
                        x += 1;
                    }
                }
            }
            catch (Exception err)
            {
                // Shows the failure to the user before rethrowing, so callers still receive the
                // exception.
                MessageBox.Show(err.Message, "Populate Data Table Error");
                throw;
            }

            return table;
        }

        public object[] ScrubDataArray(object[] arr)
        {
            for (int llp = 0; llp < arr.Length; llp++)
            {
                if (arr[llp] is string)
                    if (arr[llp] == null)
                        arr[llp] = string.Empty;
            }

            return arr;
        }

        /// <summary>
        /// Replaces nulls in place and returns the same array, so RPC parameters never carry null.
        /// </summary>
        public string[] ScrubDataArray(string[] arr)
        {
            for (int llp = 0; llp < arr.Length; llp++)
            {
                if (arr[llp] == null)
                    arr[llp] = string.Empty;
            }

            return arr;
        }

        /// <summary>
        /// Stores the result in m_dsGlobal under table_name, replacing any table already there; the
        /// old table is removed before the call, so if the call throws, that name is left absent
        /// from the DataSet.
        /// </summary>
        public DataTable callOVIDRPC(string rpc_name, List<string> rpc_params, string table_name, DataSet m_dsGlobal)
        {
            DataTable ret = null;

            try
            {
                if (m_dsGlobal.Tables.Contains(table_name))
                {
                    m_dsGlobal.Tables.Remove(table_name);
                }

                // Resolves to the List<string> overload, which never returns null, so setting
                // TableName cannot hit a null.
                ret = callOVIDRPC(rpc_name, rpc_params);
                ret.TableName = table_name;

                m_dsGlobal.Tables.Add(ret);
            }
            catch (System.InvalidOperationException ioe)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw;
            }

            return ret;
        }

        public DataTable callOVIDRPC(string rpc_name, List<object> rpc_params)
        {
            lock (_adtLock)
            {
                DataTable ret = null;
                // False tells the repository a multi-row reply is expected; set inside the lock so
                // it cannot change before the call below.
                _dataRepo.IsSingleValueReturn = false;

                try
                {
                    string[][] network_response = null;

                    if (rpc_params != null)
                    {
                        object[] rpcParams = ScrubDataArray(rpc_params.ToArray());

                        network_response = _dataRepo.getADTDataExt(rpc_name, rpcParams, true);
                    }
                    else
                        network_response = _dataRepo.getADTDataExt(rpc_name, (string[])null, true);

                    ret = PopulateDataTable(network_response);
                }
                catch (System.InvalidOperationException ioe)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw;
                }

                // Callers always get a table; a null reply becomes an empty one with no columns.
                if (ret == null)
                    ret = new DataTable();

                return ret;
            }
        }

        public DataTable callOVIDRPC(string rpc_name, List<string> rpc_params)
        {
            lock (_adtLock)
            {
                DataTable ret = null;
                _dataRepo.IsSingleValueReturn = false;

                try
                {
                    string[][] network_response;

                    if (rpc_params != null)
                    {
                        string[] rpcParams = ScrubDataArray(rpc_params.ToArray());
                        network_response = _dataRepo.getADTDataExt(rpc_name, rpcParams, true);
                    }
                    else
                        network_response = _dataRepo.getADTDataExt(rpc_name, (string[])null, true);

                    ret = PopulateDataTable(network_response);
                }
                catch (System.InvalidOperationException ioe)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw;
                }

                if (ret == null)
                    ret = new DataTable();

                return ret;
            }
        }

        public DataTable callOVIDRPC(string rpc_name, List<List<string>> rpc_params)
        {
            DataTable ret = new DataTable();

            try
            {
            }
            catch (System.InvalidOperationException ioe)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw;
            }

            return ret;
        }


        /// <summary>
        /// Returns the reply as one string; hasReferenceParamType is forwarded only when parameters
        /// are given, and a null parameter list calls with both trailing flags false.
        /// </summary>
        public string CallVistaRpcString(string rpc_name, List<string> rpc_params, bool hasReferenceParamType = false)
        {
            lock (_adtLock)
            {
                _dataRepo.IsSingleValueReturn = true;
                var network_response = (string)null;
                if (rpc_params != null)
                {
                    string[] rpcParams = ScrubDataArray(rpc_params.ToArray());
                    network_response = _dataRepo.GetAdtDataExtString(rpc_name, rpcParams, false, hasReferenceParamType);
                }
                else
                    network_response = _dataRepo.GetAdtDataExtString(rpc_name, (string[])null, false, false);

                return network_response;
            }
        }

        public string CallVistaRpcString(string rpc_name, List<object> rpc_params)
        {
            lock (_adtLock)
            {
                _dataRepo.IsSingleValueReturn = true;
                var network_response = (string)null;
                if (rpc_params != null)
                {
                    object[] rpcParams = ScrubDataArray(rpc_params.ToArray());
                    network_response = _dataRepo.GetAdtDataExtString(rpc_name, rpcParams, false);
                }
                else
                    network_response = _dataRepo.GetAdtDataExtString(rpc_name, (string[])null, false, false);
                
                return network_response;
            }
        }

        /// <summary>
        /// Returns the raw jagged reply without table conversion; isSingleReturn sets the
        /// repository flag for this call only, since every locked call sets it afresh.
        /// </summary>
        public string[][] CallVistaRpc(string rpc_name, List<string> rpc_params, bool isSingleReturn = false)
        {
            lock (_adtLock)
            {
                _dataRepo.IsSingleValueReturn = isSingleReturn;

                var network_response = (string[][])null;

                if (rpc_params != null)
                {
                    var aRpcParams = ScrubDataArray(rpc_params.ToArray());

                    network_response = _dataRepo.getADTDataExt(rpc_name, aRpcParams, false);
                }
                else
                    network_response = _dataRepo.getADTDataExt(rpc_name, (string[])null, false);
                
                return network_response;
            }
        }

        /// <summary>
        /// Builds JSON from the first reply row by joining its entries with no separator, so text
        /// split across entries is rejoined: entries {"a": and 1} give {"a":1}; JObject.Parse
        /// throws if the joined text is not valid JSON.
        /// </summary>
        public JObject CallVistaRpcJson(string rpc_name, List<string> rpc_params, bool isSingleReturn = false)
        {
            string[][] network_response = CallVistaRpc(rpc_name, rpc_params);

            // A null or empty reply becomes an object with an Error array instead of an exception.
            if (network_response == null || network_response.Length == 0)
                return JObject.Parse("{\"Error\":[\"RPC Error. \",\"RPC Returned No Values\"]}");

            string retString = string.Join("", network_response[0]);
            return JObject.Parse(retString);
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
