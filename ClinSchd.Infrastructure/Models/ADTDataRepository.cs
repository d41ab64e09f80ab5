/*
 * Runs remote procedure calls over one broker connection shared by every instance and returns the
 * results as jagged string tables or as raw text. LoginUser opens that connection, stores the
 * access and verify codes or the token it used, and sets IsLoggedIn. The data methods then reuse
 * the connection, or reopen it from the stored credentials after Logout has cleared it. Each data
 * call holds the instance lock and classifies the procedure name with validateGenericRPCCall,
 * which sets the generic flag and the expected response type. It then builds a VistaRPC with
 * 1-based parameters, executes it and parses the reply. Array replies go through
 * ParseLinesAndFields and single-value replies through parse2; both expand a caret-delimited
 * header line into three rows ahead of the data rows.
 */
using ClinSchd.Infrastructure.TraceLogLibrary;
using Evtedor.RemoteProcedureCall;
using Evtedor.RemoteProcedureCall.Exceptions;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ClinSchd.Infrastructure.Models
{
    using PatientPromptRpcs = Keys.PatientPromptRpcs;

    /// <summary>
    /// The credentials, the connection and IsLoggedIn are static and shared by every instance. The
    /// lock, the generic flag and the response type belong to each instance.
    /// </summary>
    internal class ADTDataRepository
    {
        /// <summary>
        /// These are character offsets and lengths. Header fields are cut at offset 0 with length
        /// 1, at offset 1 with length 5, and from offset 6 onward. In validateGenericRPCCall the
        /// values 3, 4 and 6 serve as prefix lengths.
        /// </summary>
        private static int HEADER_PARSE_RANGE_0 = 0;
        private static int HEADER_PARSE_RANGE_1 = 1;
        private static int HEADER_PARSE_RANGE_3 = 3;
        private static int HEADER_PARSE_RANGE_4 = 4;
        private static int HEADER_PARSE_RANGE_5 = 5;
        private static int HEADER_PARSE_RANGE_6 = 6;
        /// <summary>
        /// The ASCII record separator (0x1E) cuts a single-value response into rows in parse2 and
        /// ParseLines. It and the unit separator (0x1F) are stripped from array lines before they
        /// are split on the caret.
        /// </summary>
        private static char ROW_SEPARATOR_CHR = (char)0x1E;
        private static char UNIT_SEPARATOR_CHR = (char)0x1F;
        private static string EMPTY_STRING = "";
        private static char FIELD_SEPARATOR = '^';
        private static string CARROT = "^";
        /// <summary>
        /// These are name prefixes checked by validateGenericRPCCall. A name starting with SELECT
        /// is rejected, and the other prefixes mark the call as generic.
        /// </summary>
        private static string BMX_BMX_RPC_HEADER = "BMX";
        private static string BMX_BSDX_RPC_HEADER = "BSDX";
        private static string BMX_SDEC_RPC_HEADER = "SDEC";
        private static string BMX_SELECT_RPC_HEADER = "SELECT";
        private static string BMX_ORWU_RPC_HEADER = "ORWU";

        /// <summary>
        /// The constructor builds these factories from configuration. Both go through
        /// GetConnection, so they only open a connection when the shared one is null.
        /// </summary>
        private Func<string, string, RPCBrokerConnection> connection;
        private Func<string, RPCBrokerConnection> connectionPIV;

        /// <summary>
        /// These are static, so credentials stored by one instance's LoginUser are used by every
        /// instance whenever a connection must be reopened. _token takes precedence when it is
        /// non-null.
        /// </summary>
        private static string _accessCode;
        private static string _verifyCode;
        private static string _token;

        /// <summary>
        /// LoginUser sets this to true only after a connection succeeds and to false when the
        /// attempt throws. Logout leaves it unchanged.
        /// </summary>
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Closes and clears the shared connection but does not clear the stored
        /// credentials.
        /// </summary>
        public void Logout()
        {
            // The null check makes repeated calls harmless. Clearing the field forces the next
            // data call or LoginUser to open a new connection through GetConnection.
            if (_rpcBrokerConnection != null)
            {
                _rpcBrokerConnection.close();
                _rpcBrokerConnection = null;
            }
        }

        /// <summary>
        /// Defaults to true and is exposed through setADTDataExtType and isADTDataExtType.
        /// </summary>
        private bool _adtDataExtType = true;
        /// <summary>
        /// validateGenericRPCCall sets this on every call, and it is read afterwards inside the
        /// same lock. When true, the response goes through parse2 instead of the array parser.
        /// </summary>
        private bool _genericRPCCall = false;
        /// <summary>
        /// This per-instance lock keeps one call's validation, connection lookup, execution and
        /// parsing together, since each call overwrites the flag and the response type.
        /// </summary>
        private object _callLock = new object();

        /// <summary>
        /// Stays ARRAY until the first validateGenericRPCCall. It is passed to each VistaRPC as the
        /// expected response type.
        /// </summary>
        private RPCResponse.ResponseType _rpcResponseType = RPCResponse.ResponseType.ARRAY;
        /// <summary>
        /// Shared by all instances. GetConnection sets it and only Logout clears it.
        /// </summary>
        private static RPCBrokerConnection _rpcBrokerConnection;


        public ADTDataRepository()
        {
            // These settings are read once. A missing or non-numeric port is not caught here; it
            // only surfaces when GetConnection calls int.Parse.
            var host = ConfigurationManager.AppSettings["host"];
            var port = ConfigurationManager.AppSettings["port"];
            var nspace = ConfigurationManager.AppSettings["nspace"];
            var style = ConfigurationManager.AppSettings["style"];

            // The lambdas capture these settings, so later calls need only supply credentials.
            this.connection = (a, v) => GetConnection(host, port,
                    a, v, nspace, style);
            this.connectionPIV = t => GetConnection(host, port,                   
    t, nspace, style);
        }

        public void setADTDataExtType(bool b)
        {
            this._adtDataExtType = b;
        }

        public bool isADTDataExtType()
        {
            return this._adtDataExtType;
        }

        /// <summary>
        /// Returns the name with 1 appended when it already occurs in columnNames, otherwise the
        /// name unchanged. Because count is local, the suffix is 1 on every call. Example:
        /// columnNames {"ID","NAME"} with "ID" gives "ID1", while "DOB" stays "DOB".
        /// </summary>
        public string TestType(string[] columnNames,
                string column)
        {
            var count = 1;
            var columnName = column;
            if (columnNames.Contains(columnName))
            {
                columnName = string.Format("{0}{1}", column, count);
                count++;
            }
            return columnName;
        }


        /// <summary>
        /// Removes every occurrence of the character, not only the first.
        /// </summary>
        public string removeChar(string s, Char c)
        {
            return s.Replace(c.ToString(), "");
        }


        /// <summary>
        /// Renames in place each occurrence of column after the first by appending 1, 2 and so on.
        /// idx moves in step with obIdx, and a null column changes nothing. Example:
        /// {"ID","NAME","ID","ID"} with "ID" becomes {"ID","NAME","ID1","ID2"}.
        /// </summary>
        public void ModifiyDuplicateColumnName(string column, string[] columnNames)
        {
            int countColumnNames = 1; //Start at 1 because first match and count
            int count = 1;
            int idx = 0;

            for (int obIdx = 0, oLengh = columnNames.Length; obIdx < oLengh; obIdx++)
            {
                if (column != null && column.Equals(columnNames[idx]))
                {
                    // countColumnNames stays 1 until the first match, so the first occurrence
                    // keeps its name.
                    if (countColumnNames > 1)
                    {
                        columnNames[idx] = string.Format("{0}{1}", column, count);
                        idx++;
                        count++;
                        countColumnNames++;
                    }
                    else
                    {
                        countColumnNames++;
                        idx++;
                    }
                }
                else
                {
                    idx++;
                }
            }
        }

        /// <summary>
        /// Turns an array response into a table. The first non-blank line is the header and becomes
        /// rows 0 to 2; each later non-blank line becomes one row split on the caret. The result
        /// has items.Length + 2 slots because one header line expands to three rows, so skipped
        /// blank lines leave trailing null rows. Example: {"ABCDEFID^GHIJKLNAME","1^X"} gives
        /// {ID,NAME}, {A,G}, {BCDEF,HIJKL}, {1,X}.
        /// </summary>
        private string[][] ParseLinesAndFields(string[] items)
        {
            int headerFlag = 0;

            string[][] newitems = new string[items.Length + 2][];

            foreach (string i in items)
            {
                string x = removeChar(i, ROW_SEPARATOR_CHR);
                string j = removeChar(x, UNIT_SEPARATOR_CHR);

                // A blank line before the header means the response has no header and is rejected.
                // Blank lines after the header are skipped.
                if (i.Trim().Equals(EMPTY_STRING))
                {
                    if (headerFlag == 0)
                    {
                        throw new RPCException("ADTDataRepository.ParseLinesAndFields (RPCException): " +
                                "Results does not contain header information.");
                    }
                    continue;
                }

                string[] sparr = j.Split(FIELD_SEPARATOR);

                if (headerFlag == 0)
                {
                    // A header line whose first field is -1 is treated as a server error, and its
                    // second field becomes the message. Example: "-1^text" throws with CODE=-1 and
                    // Message=text.
                    if (sparr[0].Trim().Equals("-1"))
                    {
                        throw new RPCException("ADTDataRepository.ParseLinesAndFields (RPCException): " + "CODE=" +
                                sparr[0].Trim() + "\nMessage=" + sparr[1].Trim());
                    }

                    int index = 0;
                    int length = sparr.Length;
                    string[] firstRow = new string[length];
                    string[] secondRow = new string[length];
                    string[] thirdRow = new string[length];

                    // Each header field needs at least six characters, or Substring throws
                    // ArgumentOutOfRangeException, which getADTDataExt logs and turns into a null
                    // result. Example: "ABCDEFNAME" puts NAME in row 0, A in row 1 and BCDEF in
                    // row 2.
                    foreach (string str in sparr)
                    {
                        firstRow[index] = str.Substring(HEADER_PARSE_RANGE_6);
                        thirdRow[index] = str.Substring(
                                HEADER_PARSE_RANGE_1, HEADER_PARSE_RANGE_5);
                        secondRow[index] = str.Substring(HEADER_PARSE_RANGE_0, HEADER_PARSE_RANGE_1);
                        index++;
                    }

                    // Names are de-duplicated after splitting. The foreach reads each slot afresh,
                    // so a name already renamed is checked under its new name. Example:
                    // {"ID","ID"} becomes {"ID","ID1"}.
                    foreach (string column in firstRow)
                    {
                        ModifiyDuplicateColumnName(column, firstRow);
                    }

                    newitems[headerFlag] = firstRow;
                    headerFlag++;
                    newitems[headerFlag] = secondRow;
                    headerFlag++;
                    newitems[headerFlag] = thirdRow;
                    headerFlag++;

                    continue;
                }

                // Data rows keep every field, including empty ones between carets, and row 3 is
                // the first data row.
                string[] sparrData = j.Split(FIELD_SEPARATOR);
                newitems[headerFlag] = sparrData;
                headerFlag++;
            }

            return newitems;
        }

        /// <summary>
        /// Splits each item on the caret and collects every piece after the first into one flat
        /// list. Example: {"X^a^b","Y^c"} gives a, b, c.
        /// </summary>
        private List<string> ParseFields(string[] items)
        {
            List<string> parts = new List<string>();

            foreach (string i in items)
            {
                string[] sparr = i.Split(FIELD_SEPARATOR);
                {
                    for (int idx = 1; idx < sparr.Length; idx++)
                    {
                        string j = sparr[idx];
                        parts.Add(j);
                    }
                }
            }

            return parts;
        }

        /// <summary>
        /// Produces one list per item. Each item is cut at the record separator, and each resulting
        /// piece loses its first caret field, as in ParseFields.
        /// </summary>
        private List<List<string>> ParseLines(string[] items)
        {
            List<List<string>> parts = new List<List<string>>();

            foreach (string i in items)
            {
                string[] sa = i.Split(ROW_SEPARATOR_CHR);
                parts.Add(ParseFields(sa));
            }
            return parts;
        }

        /// <summary>
        /// Applies the same header expansion as ParseLinesAndFields to the rows parse2 produces.
        /// Header fields equal to "T" are skipped without advancing index, so the three header
        /// arrays keep trailing null slots, which the null check in ModifiyDuplicateColumnName
        /// passes over. There is no -1 check here, and separators are not stripped, because parse2
        /// has already removed unit separators and split on the record separator.
        /// </summary>
        private string[][] ParseHeadersAndRows(string[] items)
        {
            int flagHeader = 0;

            string[][] newitems = new string[items.Length + 2][];

            foreach (string i in items)
            {
                if (i.Trim().Equals(EMPTY_STRING))
                {
                    if (flagHeader == 0)
                    {
                        throw new RPCException("ADTDataRepository.ParseHeadersAndRows (RPCException): " +
                                "Results does not contain header information.");
                    }

                    continue;
                }

                string[] sa = i.Split(FIELD_SEPARATOR);

                if (flagHeader == 0)
                {
                    int index = 0;
                    int length = sa.Length;
                    string[] firstRow = new string[length];
                    string[] secondRow = new string[length];
                    string[] thirdRow = new string[length];

                    foreach (string str in sa)
                    {
                        if (str == "T") continue;

                        firstRow[index] = str.Substring(HEADER_PARSE_RANGE_6);
                        thirdRow[index] = str.Substring(
                                HEADER_PARSE_RANGE_1, HEADER_PARSE_RANGE_5);
                        secondRow[index] = str.Substring(HEADER_PARSE_RANGE_0, HEADER_PARSE_RANGE_1);
                        index++;
                    }

                    foreach (string column in firstRow)
                    {
                        ModifiyDuplicateColumnName(column, firstRow);
                    }

                    newitems[flagHeader] = firstRow;
                    flagHeader++;
                    newitems[flagHeader] = secondRow;
                    flagHeader++;
                    newitems[flagHeader] = thirdRow;
                    flagHeader++;

                    continue;
                }

                newitems[flagHeader] = sa;
                flagHeader++;
            }

            return newitems;
        }

        /// <summary>
        /// Overwrites each element of the caller's array in place with the character removed.
        /// </summary>
        private void ScrubItems(string[] items, Char charToScrub)
        {
            int idx = 0;

            foreach (string i in items)
            {
                items[idx] = removeChar(i, charToScrub);
                idx++;
            }
        }

        /// <summary>
        /// charsToScrub is a regular expression pattern, not a literal set of characters, and each
        /// element is replaced in place.
        /// </summary>
        private void ScrubItems(string[] items, string charsToScrub,
                string replaceWith)
        {
            int idx = 0;
            Regex regex = new Regex(charsToScrub);

            foreach (string i in items)
            {
                items[idx] = regex.Replace(i, replaceWith);
                idx++;
            }
        }

        /// <summary>
        /// Accepts exactly one response string. Zero or several throw RPCException, which says too
        /// few or too many and, for too many, lists each item with its index. The single string
        /// loses its unit separators, is cut into rows at the record separator and goes to
        /// ParseHeadersAndRows.
        /// </summary>
        private string[][] parse2(string[] items)
        {
            if (items.Length != 1)
            {
                StringBuilder ccbf = new StringBuilder(EMPTY_STRING);
                StringBuilder sbf = new StringBuilder(EMPTY_STRING);

                if (items.Length < 1)    // too few
                {
                    ccbf.Append("few");
                }
                else
                {
                    ccbf.Append("many");
                    int idx = 0;

                    foreach (string s in items)
                    {
                        sbf.Append(idx.ToString() + ": " + s + ",");
                        idx++;
                    }
                }

                throw new RPCException("ADTDataRepository.parse2 (RPCException): " +
                        "Too " + ccbf + " lines to parse. You can only parse one line at a time: " + sbf);
            }

            // Mutates the caller's one-element array.
            ScrubItems(items, UNIT_SEPARATOR_CHR);
            string[] vals = items[0].Split(ROW_SEPARATOR_CHR);

            return ParseHeadersAndRows(vals);
        }

        private List<List<string>> parse(string[] items)
        {
            List<List<string>> parts = ParseLines(items);

            return parts;
        }

        /// <summary>
        /// Classifies the trimmed name and stores the result in _genericRPCCall and
        /// _rpcResponseType for the caller. Each Substring takes a fixed-length prefix, so a name
        /// shorter than six characters throws ArgumentOutOfRangeException before anything is set.
        /// </summary>
        private void validateGenericRPCCall(string bsdxCall)
        {
            bool a = bsdxCall.Substring(HEADER_PARSE_RANGE_0,
                    HEADER_PARSE_RANGE_3).Equals(BMX_BMX_RPC_HEADER);
            bool b = bsdxCall.Substring(HEADER_PARSE_RANGE_0,
                    HEADER_PARSE_RANGE_4).Equals(BMX_BSDX_RPC_HEADER);
            // An SDEC name containing JSON anywhere is not generic and falls through to the
            // array-or-prompt rule below.
            bool c = bsdxCall.Substring(HEADER_PARSE_RANGE_0,
                    HEADER_PARSE_RANGE_4).Equals(BMX_SDEC_RPC_HEADER)
                    && !bsdxCall.Contains("JSON");
            bool d = bsdxCall.StartsWith("SD TELDANO", StringComparison.Ordinal);
            bool e = bsdxCall.Substring(HEADER_PARSE_RANGE_0,
                    HEADER_PARSE_RANGE_6).Equals(BMX_SELECT_RPC_HEADER);
            bool f = bsdxCall.Substring(HEADER_PARSE_RANGE_0,
                    HEADER_PARSE_RANGE_4).Equals(BMX_ORWU_RPC_HEADER);

            // This check runs before the generic test, so names starting with SELECT are refused
            // rather than sent.
            if (e)
            {
                throw new Exception("ADTDataRepository.validateGenericRPCCall(Exception): " +
                        "Illegal operation: " + bsdxCall);
            }

            // A generic call always expects a single value, which the data methods send through
            // parse2.
            if (a || b || c || d || f)
            {
                this._genericRPCCall = true;
                setResponseType(RPCResponse.ResponseType.SINGLE_VALUE);
                return;
            }

            this._genericRPCCall = false;

            // A non-generic call expects a single value only for these three patient prompt RPCs;
            // every other name expects an array.
            bool IsSingleValueResponse =
                    bsdxCall == PatientPromptRpcs.DiedOn
                    || bsdxCall == PatientPromptRpcs.DiedOnInfo
                    || bsdxCall == PatientPromptRpcs.SensitiveBulletin;

            if (IsSingleValueResponse)
                setResponseType(RPCResponse.ResponseType.SINGLE_VALUE);
            else
                setResponseType(RPCResponse.ResponseType.ARRAY);
        }

        private bool isGenericRPCCall()
        {
            return this._genericRPCCall;
        }

        /// <summary>
        /// When true, getADTDataExt parses the response as a single value even for a non-generic
        /// call, and the string[] GetAdtDataExtString forces SINGLE_VALUE. Nothing in this class
        /// resets it.
        /// </summary>
        public bool IsSingleValueReturn { get; set; }

        private RPCResponse.ResponseType getResponseType()
        {
            return _rpcResponseType;
        }

        private void setResponseType(RPCResponse.ResponseType arg)
        {
            this._rpcResponseType = arg;
        }

        private void DebugInfo(string rpcName, string[] rpcParams)
        {
            int paramIdx = 0;
            StringBuilder bf = new StringBuilder();

            if (rpcParams != null)
            {
                foreach (string a in rpcParams)
                {
                    paramIdx++;
                    bf.Append(paramIdx > 1 ? CARROT : EMPTY_STRING);
                    bf.Append(a.Trim());
                }
            }
        }

        /// <summary>
        /// Runs one RPC and returns its table. String parameters are trimmed and upper-cased, other
        /// objects pass unchanged, and positions start at 1. Error text in the response throws
        /// RPCException, wrapped with the RPC name. Any other exception is logged through TraceLog
        /// and the method returns null, as it also does when the response is null.
        /// </summary>
        public String[][] getADTDataExt(string remoteProcCallName, object[] rpcParams, bool isOvidCompliant = true)
        {
            lock (_callLock)
            {
                string procName = remoteProcCallName.Trim();

                try
                {
                    // This must run before the VistaRPC is built, because it sets the response
                    // type that getResponseType reads.
                    validateGenericRPCCall(procName);

                    // Reuses the shared connection when one exists. Otherwise a new one is opened
                    // with the stored token if there is one, or else with the stored codes.
                    _rpcBrokerConnection = _token != null ?
                        connectionPIV(_token) : connection(_accessCode, _verifyCode);

                    VistaRPC rpc = new VistaRPC(procName,
                            this.getResponseType());

                    if (rpcParams != null)
                    {
                        var idx = 0;

                        foreach (object a in rpcParams)
                        {
                            idx++;

                            if (a is string)
                                rpc.setParam(idx, ((string)a).Trim().ToUpper());
                            else
                                rpc.setParam(idx, a);
                        }
                    }

                    RPCResponse Response = _rpcBrokerConnection.execute(rpc);

                    if (Response != null)
                    {
                        if (Response.ToString().StartsWith("ERROR:") || Response.ToString().Contains("M  ERROR=<"))
                            throw new RPCException(string.Format("The {0} RPC call returned an error:\r\n{1}",
                                procName, Response.ToString()));

                        // Single-value text is parsed by parse2. Otherwise, isOvidCompliant false
                        // returns the raw lines as one row, and true runs them through
                        // ParseLinesAndFields.
                        if (isGenericRPCCall() || IsSingleValueReturn)
                        {
                            string[] generic = { Response.getString() };
                            return parse2(generic);
                        }

                        string[] spl = Response.getArray();

                        if (!isOvidCompliant)
                        {
                            return new[] { spl };
                        }

                        return ParseLinesAndFields(spl);
                    }
                }
                catch (RPCException ex)
                {
                    throw new RPCException("RPCException in RPC " + procName + " (ADTDataRepository.getADTDataExt): ", ex);
                }
                catch (Exception ex)
                {
                    TraceLog.LogException(GetType().Name, "getADTDataExt(" + procName + ")", ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Follows the same flow as the object[] overload, but every parameter is a string. A
        /// response that starts with -1 or -2, or carries error text, comes back as a two-row table
        /// from ProcessErrorMessage instead of being thrown. A null parameter element throws
        /// NullReferenceException in DebugInfo, which is logged and yields null.
        /// </summary>
        public String[][] getADTDataExt(string remoteProcCallName, string[] rpcParams, bool isOvidCompliant = true)
        {
            lock (_callLock)
            {
                string procName = remoteProcCallName.Trim();

                try
                {
                    validateGenericRPCCall(procName);

                    _rpcBrokerConnection = _token != null ? 
                        connectionPIV(_token) : connection(_accessCode, _verifyCode);

                    VistaRPC rpc = new VistaRPC(procName,
                            this.getResponseType());

                    DebugInfo(procName, rpcParams);

                    if (rpcParams != null)
                    {
                        int idx = 0;

                        foreach (string a in rpcParams)
                        {
                            idx++;

                            rpc.setParam(idx, a.Trim().ToUpper());
                        }
                    }

                    RPCResponse Response = _rpcBrokerConnection.execute(rpc);

                    if (Response != null)
                    {
                        // Had to add check for '-1^{error message}' from DG REG PAT ENTER RPC
                        if (Response.ToString().StartsWith("-1") || Response.ToString().StartsWith("-2") ||
                            Response.ToString().StartsWith("ERROR:") || Response.ToString().Contains("M  ERROR=<"))
                        {
                            return ProcessErrorMessage(Response.ToString());
                        }

                        if (isGenericRPCCall() || IsSingleValueReturn)
                        {
                            string[] generic = { Response.getString() };
                            return parse2(generic);
                        }

                        string[] spl = Response.getArray();

                        if (!isOvidCompliant)
                        {
                            return new[] { spl };
                        }

                        return ParseLinesAndFields(spl);
                    }
                }
                catch (RPCException ex)
                {
                    // Unlike the object[] overload, this wrapping message does not include the RPC
                    // name.
                    throw new RPCException("RPCException (ADTDataRepository.getADTDataExt): ", ex);
                }
                catch (Exception ex)
                {
                    TraceLog.LogException(GetType().Name, "getADTDataExt", ex);
                }
            }

            return null;
        }

        /// <summary>
        /// This is to extract the error message from VistA error returned message as flatten array
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private String[][] ProcessErrorMessage(string response)
        {
            // Row 0 holds fixed column names and row 1 holds the response split on the caret.
            // Example: "-1^text" gives {RPCERRORID, RPCERRORTEXT} and {-1, text}. A response with
            // more carets gives row 1 more fields than row 0.
            string ERROR = "RPCERRORID^RPCERRORTEXT";
            string[] paramsArray = ERROR.Split('^');

            string[] errorsArray = response.Split('^');

            string[][] updatedResponse = new string[2][];
            updatedResponse[0] = paramsArray;
            updatedResponse[1] = errorsArray;

            return updatedResponse;
        }

        /// <summary>
        /// Returns the raw response text rather than a parsed table and rethrows every failure: an
        /// RPCException stays an RPCException, and anything else is wrapped in Exception.
        /// hasReferenceParamType is passed to the VistaRPC constructor, and a null response gives
        /// null.
        /// </summary>
        public string GetAdtDataExtString(
            string remoteProcCallName,
            string[] rpcParams,
            bool isOvidCompliant = true, bool hasReferenceParamType = false)
        {
            lock (_callLock)
            {
                string procName = remoteProcCallName.Trim();

                try
                {
                    validateGenericRPCCall(procName);

                    _rpcBrokerConnection = _token != null ?
                        connectionPIV(_token) : connection(_accessCode, _verifyCode);

                    // This runs after validateGenericRPCCall, so IsSingleValueReturn can override
                    // the type that was chosen; when it is false, the validated type stands.
                    _rpcResponseType = IsSingleValueReturn ?
                        RPCResponse.ResponseType.SINGLE_VALUE : _rpcResponseType;

                    VistaRPC rpc = new VistaRPC(procName,
                            this.getResponseType(), false, hasReferenceParamType);

                    DebugInfo(procName, rpcParams);

                    if (rpcParams != null)
                    {
                        int idx = 0;

                        foreach (string a in rpcParams)
                        {
                            idx++;

                            rpc.setParam(idx, a.Trim().ToUpper());
                        }
                    }

                    RPCResponse Response = _rpcBrokerConnection.execute(rpc);

                    if (Response != null)
                        return Response.ToString();
                }
                catch (RPCException ex)
                {
                    throw new RPCException("RPCException (ADTDataRepository.GetADTDataExtString): ", ex);
                }
                catch (Exception ex)
                {
                    throw new Exception("RPCException (ADTDataRepository.GetADTDataExtString): ", ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Works like the string[] overload but passes non-string parameters unchanged. The
        /// response type comes only from validateGenericRPCCall.
        /// </summary>
        public String GetAdtDataExtString(
            string remoteProcCallName,
            object[] rpcParams, bool isOvidCompliant = true)
        {
            lock (_callLock)
            {
                string procName = remoteProcCallName.Trim();

                try
                {
                    validateGenericRPCCall(procName);

                    _rpcBrokerConnection = _token != null ?
                        connectionPIV(_token) : connection(_accessCode, _verifyCode);

                    VistaRPC rpc = new VistaRPC(procName,
                            this.getResponseType());

                    if (rpcParams != null)
                    {
                        int idx = 0;

                        foreach (object a in rpcParams)
                        {
                            idx++;

                            if (a is string)
                                rpc.setParam(idx, ((string)a).Trim().ToUpper());
                            else
                                rpc.setParam(idx, a);
                        }
                    }

                    RPCResponse Response = _rpcBrokerConnection.execute(rpc);

                    if (Response != null)
                        return Response.ToString();
                }
                catch (RPCException ex)
                {
                    throw new RPCException("RPCException (ADTDataRepository.GetADTDataExtString): ", ex);
                }
                catch (Exception ex)
                {
                    throw new Exception("RPCException (ADTDataRepository.GetADTDataExtString): ", ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Opens a connection only when none is shared, sets the SDECRPC context on it and stores
        /// it. When one already exists, the arguments are not used and that connection is returned.
        /// int.Parse throws for a missing or non-numeric port.
        /// </summary>
        public static RPCBrokerConnection
            GetConnection(string server, string port,
                string accessCode, string verifyCode,
                string uci, string style)
        {
            if (_rpcBrokerConnection == null)
            {
                _rpcBrokerConnection = new RPCBrokerConnection(server, int.Parse(port), accessCode, verifyCode);
                _rpcBrokerConnection.setContext("SDECRPC");
            }
            return _rpcBrokerConnection;
        }

        /// <summary>
        /// Token variant, following the same create-once rule.
        /// </summary>
        public static RPCBrokerConnection
            GetConnection(string server, string port,
                string token, string uci, string style)
        {
            if (_rpcBrokerConnection == null)
            {
                _rpcBrokerConnection = new RPCBrokerConnection(server, int.Parse(port), token);
                _rpcBrokerConnection.setContext("SDECRPC");
            }
            return _rpcBrokerConnection;
        }

        /// <summary>
        /// On success, returns the getDUZ value with a null message. On failure, returns null with
        /// the exception message, which is also written to the console.
        /// </summary>
        internal string LoginUser(string accessCode,
              string verifyCode, out string szErrorMsg)
        {
            string returnValue = null;
            string ex = null;

            try
            {
                // An earlier connection is closed first, so the codes are checked again. The codes
                // are stored only after the connection succeeds and returns the user number. A
                // failed sign-in keeps earlier codes and sets IsLoggedIn to false.
                Logout();
                RPCBrokerConnection rpcCon = connection.Invoke(accessCode, verifyCode);
                returnValue = rpcCon.getDUZ();

                _accessCode = accessCode;
                _verifyCode = verifyCode;

                IsLoggedIn = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format("Exception: {0}", e.Message));
                ex = e.Message;
                IsLoggedIn = false;
            }

            szErrorMsg = ex;
            return returnValue;
        }

        /// <summary>
        /// Token sign-in with the same result rules. The stored access and verify codes stay in
        /// place, but a non-null _token makes later reconnections in the data methods use the
        /// token.
        /// </summary>
        internal string LoginUser(string token, out string szErrorMsg)
        {
            string returnValue = null;
            string ex = null;

            try
            {
                // Closing first makes connectionPIV open a new connection with this token instead
                // of returning the shared one.
                Logout();
                RPCBrokerConnection rpcCon = connectionPIV.Invoke(token);
                returnValue = rpcCon.getDUZ();

                _token = token;

                IsLoggedIn = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format("Exception: {0}", e.Message));
                ex = e.Message;
                IsLoggedIn = false;
            }

            szErrorMsg = ex;
            return returnValue;
        }
    }
}
