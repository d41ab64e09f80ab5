/*
 * Keeps a broker connection's view of the user declared in the shared clinical context. When
 * SetConnected first turns the connection on, it fetches a token and two vault parameters through
 * GetCCOWHandle, runs a new contextor with the joined parameters, declares the user through
 * CCOWSetUser and saves the declared logon values. GetCCOWToken refreshes those saved values from
 * the current context, and IsUserContextPending compares a proposed item collection against them.
 * The private _wasUserDefined flag is set by several readers and by SetConnected, and it gates
 * IsUserContextPending.
 */
using System;
using System.Windows;
using Evtedor.RemoteProcedureCall;

using VERGENCECONTEXTORLib;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// Broker connection that tracks the user declared in the shared context, keeping the logon
    /// items it last saw or set.
    /// </summary>
    class CCOWRPCBrokerConnection : RPCBrokerConnection
    {
        /// <summary>
        /// Item names for the user logon; CCOWSetUser writes items under these names, and
        /// GetCCOWToken and IsUserContextPending read them back, so the writer and the readers must
        /// use the same strings.
        /// </summary>
        const string CCOW_LOGON_ID = "user.id.logon.vistalogon";
        const string CCOW_LOGON_TOKEN = "user.id.logon.vistatoken";
        const string CCOW_LOGON_NAME = "user.id.logon.vistaname";
        const string CCOW_LOGON_VPID = "user.id.logon.vpid";
        const string CCOW_USER_NAME = "user.co.name";

        /// <summary>
        /// COM class ids that Activator uses to create the item collection and each single item in
        /// CCOWSetUser.
        /// </summary>
        const string CONTEXT_ITEM_COLLECTION_CLSID = "AC4C0272-615A-11D3-84B5-0000861FDD4F";
        const string CONTEXT_ITEM_CLSID = "AC4C0274-615A-11D3-84B5-0000861FDD4F";

        /// <summary>
        /// _token holds what GetCCOWHandle returned during SetConnected; _domain holds the first
        /// "^" piece of the second column of the token reply.
        /// </summary>
        private string _token;
        private string _domain;
        /// <summary>
        /// Vault parameters from the second call in GetCCOWHandle; SetConnected joins them as the
        /// passcode for the contextor run.
        /// </summary>
        private string _passCode1;
        private string _passCode2;
        /// <summary>
        /// _connected is written only by SetConnected, and _connecting stays true while a connect
        /// is in progress.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Set to true by IsUserCleared, GetCCOWduz, GetCCOWToken and SetConnected, and never set
        /// back to false here.
        /// </summary>
        private bool _wasUserDefined;
        private bool _connecting;
        private int _socket;

        private ContextorControl Contextor { get; set; }

        /// <summary>
        /// Each Name property holds an item name and each Value property holds the value last read
        /// or declared; IsUserContextPending compares against the Value properties only.
        /// </summary>
        private string CCOWLogonIDName { get; set; }

        private string CCOWLogonIDValue { get; set; }

        private string CCOWLogonName { get; set; }

        private string CCOWLogonNameValue { get; set; }

        private string CCOWLogonVpid { get; set; }

        private string CCOWLogonVpidValue { get; set; }

        /// <summary>
        /// Setting this routes through SetConnected, which only acts on a change from false to
        /// true.
        /// </summary>
        public bool Connected {
            get {
                return _connected;
            }
            set {
                SetConnected(value);
            }
        }

        /// <summary>
        /// Null host, access or verify code are rejected before connecting.
        /// </summary>
        public CCOWRPCBrokerConnection(string host, int port, string access, string verify)
            : base(host, port, access, verify) {
            if (host == null) throw new RPCException("No host specified");
            if (access == null) throw new RPCException("No access code specified");
            if (verify == null) throw new RPCException("No verify code specified");

            // The access/verify path passes a null token to Connect.
            Connect(host, port, access, verify, null);
        }

        // CCOW
        public CCOWRPCBrokerConnection(string host, int port, string token)
            : base(host, port, token) {
            if (host == null) throw new RPCException("No host specified");
            if (token == null) throw new RPCException("No token specified");

            // The token path passes null access and verify codes to Connect.
            Connect(host, port, null, null, token);
        }

        public void Connect(string host, int port, string access, string verify, string token) {
        }

        //--- method ''WasUserDefined'' ---
        public bool WasUserDefined() {
            return _wasUserDefined;
        }

        //--- method ''IsUserCleared'' ---
        public bool IsUserCleared() {
            // Without a contextor the user is treated as not cleared.
            if (Contextor == null) return false;

            // The finally block is empty and there is no catch, so exceptions from CurrentContext
            // or Present reach the caller.
            try {
                ContextItemCollection items = Contextor.CurrentContext;
                ContextItem item = items.Present(CCOW_LOGON_ID);
                // A missing or empty logon id counts as cleared; otherwise the user is recorded as
                // having been defined.
                if (item == null || item.Value == "")
                    return true;

                // Reached only when the logon id has a non-empty value, so the method reports the
                // user as not cleared.
                _wasUserDefined = true;
            }
            finally {
            }
            return false;
        }

        //--- method ''GetCCOWHandle'' ---
        public string GetCCOWHandle(CCOWRPCBrokerConnection connectedBroker) {
            // Returns the first column of the first row, or "" when the token call returns null or
            // either call throws.
            string result = "";
            try {
                OVIDDataTableRepository broker = OVIDDataTableRepository.Instance;
                string[][] rpcResult = broker.CallVistaRpc(Keys.RpcCalls.CCOWGetToken, null, false);
                if (rpcResult != null) {
                    result = rpcResult[0][0];
                    // For a second column of "SITE^42", only "SITE" is kept; the IEN part is not
                    // stored here.
                    _domain = rpcResult[0][1].Piece("^", 1);
                }

                // This call runs even when the token call returned null; if it throws, the catch
                // also blanks a token that was already read.
                rpcResult = broker.CallVistaRpc(Keys.RpcCalls.CCOWVaultParam, null, false);
                if (rpcResult != null) {
                    _passCode1 = rpcResult[0][0];
                    _passCode2 = rpcResult[0][1];
                }
            }
            catch {
                result = "";
            }
            return result;
        }

        //--- method ''GetCCOWduz'' ---
        public string GetCCOWduz(ContextorControl contextor) {
            // Returns the logon id value, or "" when no contextor is given or the item is absent;
            // exceptions pass through the empty finally.
            string result = "";
            if (contextor != null) {
                try {
                    ContextItemCollection items = contextor.CurrentContext;
                    ContextItem item = items.Present(CCOW_LOGON_ID);
                    if (item != null) {
                        result = item.Value;
                        if (result != "")
                            _wasUserDefined = true;
                    }
                }
                finally {
                }
            }
            return result;
        }

        //--- method ''IsUserContextPending'' ---
        public bool IsUserContextPending(IContextItemCollection contextItemCollection) {
            // Worked case: proposed id "A", name "N", vpid "V" and user name "U" give "A^A^N^V^U",
            // while saved values A, N, V give "A^A^N^V^N", so the change is pending. A missing
            // item shortens the string, which also makes it differ.
            string result = "";

            // Until some user has been seen or declared, no change counts as pending.
            if (!WasUserDefined())
                return false;

            ContextItem item = contextItemCollection.Present(CCOW_LOGON_ID);
            if (item != null)
                result = item.Value;

            item = contextItemCollection.Present(CCOW_LOGON_ID);
            if (item != null)
                result = result + "^" + item.Value;

            item = contextItemCollection.Present(CCOW_LOGON_NAME);
            if (item != null)
                result = result + "^" + item.Value;

            item = contextItemCollection.Present(CCOW_LOGON_VPID);
            if (item != null)
                result = result + "^" + item.Value;

            item = contextItemCollection.Present(CCOW_USER_NAME);
            if (item != null)
                result = result + "^" + item.Value;

            // Each found item appends "^" plus its value; the context is pending when this differs
            // from the values last seen or set.
            return result != CCOWLogonIDValue + "^" + CCOWLogonIDValue + "^" + CCOWLogonNameValue + "^" + CCOWLogonVpidValue + "^" + CCOWLogonNameValue;
        }

        //--- method ''CCOWSetUser'' ---
        public void CCOWSetUser(string uname, string token, string domain, string vpid, ContextorControl contextor) {
            
            // A null contextor makes this a no-op.
            if (contextor == null)
                return;

            // There is no catch, so any failure after StartContextChange, including
            // EndContextChange, propagates to the caller; the CCOWBase version catches and logs
            // instead.
            try {
                contextor.StartContextChange();
                ContextItemCollection items = (ContextItemCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_COLLECTION_CLSID)));
                ContextItem item = (ContextItem)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_CLSID)));

                item.Name = CCOW_LOGON_ID;
                // The logon id item carries the domain argument; SetConnected passes _domain here.
                item.Value = domain;
                items.Add(item);

                item = (ContextItem)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_CLSID)));
                item.Name = CCOW_LOGON_TOKEN;
                item.Value = token;
                items.Add(item);

                item = (ContextItem)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_CLSID)));
                item.Name = CCOW_LOGON_NAME;
                item.Value = uname;
                items.Add(item);

                item = (ContextItem)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_CLSID)));
                item.Name = CCOW_LOGON_VPID;
                item.Value = vpid;
                items.Add(item);

                item = (ContextItem)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_CLSID)));
                item.Name = CCOW_USER_NAME;
                item.Value = uname;
                items.Add(item);

                // The UserResponse from ending the change is discarded.
                contextor.EndContextChange(true, items);
            }
            finally {
            }
        }

        //--- method ''GetCCOWToken'' ---
        public string GetCCOWToken(ContextorControl contextor) {
            // Returns the token item value, or "" when there is no contextor or the item is
            // absent; it also refreshes the saved logon names and values.
            string result = "";
            string id = CCOW_LOGON_TOKEN;
            if (contextor == null)
                return "";

            try {
                ContextItemCollection currentContext = contextor.CurrentContext;
                ContextItem item = currentContext.Present(id);
                if (item != null) {
                    result = item.Value;
                    if (result != "") _wasUserDefined = true;
                }
                // Resets the names to the plain item names, replacing the Keys.LoggedInUserIen
                // that SetConnected stores in CCOWLogonIDName.
                CCOWLogonIDName = CCOW_LOGON_ID;
                CCOWLogonName = CCOW_LOGON_NAME;
                CCOWLogonVpid = CCOW_LOGON_VPID;

                // Only items that are present overwrite the saved values; a missing item keeps the
                // earlier value.
                item = currentContext.Present(CCOW_LOGON_ID);
                if (item != null)
                    CCOWLogonIDValue = item.Value;

                item = currentContext.Present(CCOW_LOGON_NAME);
                if (item != null)
                    CCOWLogonNameValue = item.Value;

                item = currentContext.Present(CCOW_LOGON_VPID);
                if (item != null)
                    CCOWLogonVpidValue = item.Value;
            }
            finally {
            }

            return result;
        }

        //--- method ''SetConnected'' ---
        public void SetConnected(bool value) {

            MessageBox.Show("CCOWRPCBroker.SetConnected - Inside SetConnected");

            // Only a transition is handled, and only towards connected while no connect is already
            // running.
            if (Connected != value) {

                MessageBox.Show("CCOWRPCBroker.SetConnected - Connected != Value");

                if (value && !_connecting) {
                    MessageBox.Show("CCOWRPCBroker.SetConnected - Checking Existing Socket");
                    _socket = ExistingSocket(this);
                    MessageBox.Show($"CCOWRPCBroker.SetConnected - FSocket = {_socket}");
                    // Guards against re-entry while the token is fetched and the login module
                    // runs.
                    _connecting = true;
                    try {
                        MessageBox.Show(
                            $"CCOWRPCBroker.SetConnected\nContextor is {(Contextor == null ? "null" : "not null")}, CCOWToken.Length={(_token == null ? "<No CCOWToken>" : _token.Length.ToString())}");

                        MessageBox.Show("CCOWRPCBroker.SetConnected\nContextor != null. About to get CCOWToken.");

                        // The token fetch also fills _domain and the two passcodes used below.
                        _token = GetCCOWHandle(this);

                        MessageBox.Show($"Got CCOWToken. Length={_token.Length}");

                        // With no token the context login is skipped, but the connection is still
                        // marked connected.
                        if (_token.Length > 0) {
                            try {
                                MessageBox.Show("CCOWRPCBroker.SetConnected\nAbout to create ContextorControl");
                                // A separate contextor created only for this login; the Contextor
                                // property is not touched here.
                                ContextorControl vergenceCtx = (ContextorControl)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8778ACF7-5CA9-11D3-8727-0060B0B5E137")));
                                MessageBox.Show("CCOWRPCBroker.SetConnected\nCalling RCBContextor.Run");

                                // The two vault parameters are concatenated as the passcode for
                                // this contextor run.
                                vergenceCtx.Run("BrokerLoginModule#", _passCode1 + _passCode2, true, "*");
                                MessageBox.Show("CCOWRPCBroker.SetConnected\nCalled Contextor.Run. About to call CCOWsetUser.");

                                // The user is declared with an empty vpid, matching the empty
                                // CCOWLogonVpidValue saved below.
                                CCOWSetUser(Keys.LoggedInUser, _token, _domain, "", vergenceCtx);

                                MessageBox.Show("CCOWRPCBroker.SetConnected\nCalled CCOWsetUser. Saving values.");

                                // The saved values mirror what was just declared, so a later
                                // IsUserContextPending compares against this declaration.
                                CCOWLogonIDName = Keys.LoggedInUserIen;
                                CCOWLogonIDValue = _domain;
                                CCOWLogonName = CCOW_LOGON_NAME;
                                CCOWLogonNameValue = Keys.LoggedInUser;
                                // _wasUserDefined is set only when a logged-in user name is known.
                                if (Keys.LoggedInUser != "")
                                    _wasUserDefined = true;
                                CCOWLogonVpid = CCOW_LOGON_VPID;
                                CCOWLogonVpidValue = "";

                                MessageBox.Show("CCOWRPCBroker.SetConnected\nSaved Values. Nulling Contextor.");

                                // Drops the local reference; the user declaration was already made
                                // through it.
                                vergenceCtx = null;

                                MessageBox.Show("CCOWRPCBroker.SetConnected\nNulled Contextor.");
                            }
                            catch (Exception exc) {
                                // A contextor failure is only shown, and the connection is still
                                // marked connected below.
                                MessageBox.Show($"CCOWRPCBroker.SetConnected\nProblem with Contextor.Run\n{exc.Message}");
                            }
                            
                        }
                        // Reached whether or not a token came back or the context login succeeded.
                        _connected = true;
                        _connecting = false;
                    }
                    finally {
                    }
                }
            }
        }

        private int ExistingSocket(CCOWRPCBrokerConnection ccowrpcBrokerConnection) {
            throw new NotImplementedException();
        }
    }

}
