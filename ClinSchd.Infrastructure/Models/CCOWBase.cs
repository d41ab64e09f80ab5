/*
 * Joins a CCOW common context, announces the logged-on user and selected patient to it, and tracks
 * patient changes proposed by other participants. StartCCOW gets a token and domain through
 * GetCCOWHandle, runs the Contextor, then declares the user with CCOWSetUser. Incoming changes
 * pass through the pending, committed and canceled handlers: pending stages a patient in
 * _pendingPatient and clears HaveCCOWPatientData, commit moves it into CCOWPatient, and cancel
 * restores the earlier flag. Dispose and the finalizer both leave the context through Manager.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

using VERGENCECONTEXTORLib;

using CONTEXTMANAGERLib;

namespace ClinSchd.Infrastructure.Models
{
    public class CCOWBase : IDisposable
    {
        /// <summary>
        /// Context item names for the user subject; CCOWSetUser writes all five in a single context
        /// change.
        /// </summary>
        private const string CCOW_LOGON_ID      = "user.id.logon.vistalogon";
        private const string CCOW_LOGON_TOKEN   = "user.id.logon.vistatoken";
        private const string CCOW_LOGON_NAME    = "user.id.logon.vistaname";
        private const string CCOW_LOGON_VPID    = "user.id.logon.vpid";
        private const string CCOW_USER_NAME     = "user.co.name";

        /// <summary>
        /// Patient item names. The DFN name is a prefix: CCOWSetPatient appends the site, and the
        /// pending handler matches it with StartsWith, so any site suffix is accepted.
        /// </summary>
        private const string CCOW_PATIENT_ID_MRN_DFN = "patient.id.mrn.dfn_";
        private const string CCOW_PATIENT_ID_MRN_NATIONAL_ID_NUMBER = "patient.id.mrn.nationalidnumber";
        private const string CCOW_PATIENT_CO_NAME = "patient.co.patientname";

        /// <summary>
        /// COM class IDs from which the item collection and each item are created through
        /// Activator.
        /// </summary>
        private const string CONTEXT_ITEM_COLLECTION_CLSID = "AC4C0272-615A-11D3-84B5-0000861FDD4F";
        private const string CONTEXT_ITEM_CLSID = "AC4C0274-615A-11D3-84B5-0000861FDD4F";

        /// <summary>
        /// Set from the first row of the vault-parameter RPC in GetCCOWHandle.
        /// </summary>
        private string _passCode1;
        private string _passCode2;

        /// <summary>
        /// Contextor must be set before StartCCOW, which calls Run on it; Manager may be null,
        /// since Dispose and the finalizer check it.
        /// </summary>
        public              ContextorControl        Contextor;
        public              IContextManager         Manager;
        public              ContextorParticipant    Participant;

        public CCOWPatientInfo CCOWPatient { get; set; }

        /// <summary>
        /// Patient staged by the pending handler until commit or cancel; _priorHaveData holds the
        /// flag from before that pending event so cancel can put it back.
        /// </summary>
        private CCOWPatientInfo _pendingPatient;
        private bool _priorHaveData;
        
        /// <summary>
        /// Leaves the common context if Dispose was never called; Dispose suppresses this, so
        /// leaving happens once.
        /// </summary>
        ~CCOWBase() {
            Manager?.LeaveCommonContext(Manager.MostRecentContextCoupon);
        }

        /// <summary>
        /// Returns true only when a non-empty token came back and neither Run nor the user
        /// declaration threw; an empty token returns false without running the Contextor.
        /// </summary>
        public bool StartCCOW(string appName)
        {
            try
            {
                // joining into a Common Context
                Keys.CCOWToken = GetCCOWHandle();
                if (Keys.CCOWToken.Length > 0)
                {
                    // Run precedes CCOWSetUser in the same try, so a Run failure skips the user
                    // declaration. The domain argument joins CCOWDomainName and CCOWDomainIEN with
                    // ^, e.g. ABC and 12 give ABC^12, and vpid is passed as null.
                    Contextor.Run(appName + "#", "", true, "*");

                    // set CCOW context to user.  This is done so the UI will be setup correctly.  When a
                    // real user logs on, the context will then change to the real user.  If this is not
                    // done and Context is updated to a new user, office will place a bogus "User" before
                    // the first "real" update, causing all CCOW aware editors to prompt you with a "Are
                    // you sure your want to take control of the encounter?" type message.
                    CCOWSetUser(Keys.LoggedInUser, Keys.CCOWToken, Keys.CCOWDomainName + "^" + Keys.CCOWDomainIEN, null, Contextor);

                    return true;
                }
            }
            catch (Exception ex) {
                // Failures from Run are shown with their stack trace and fall through to return
                // false.
                MessageBox.Show(ex.Message + "\n\n" + ex.StackTrace, "Run Failure");
            }

            return false;
        }


        // control flags for knowing when patient comes aboard
        public bool HaveCCOWPatientData { get; set; }
        public bool SendCCOWPatientData { get; set; }

        #region CCOW Event Handlers
        /// <summary>
        /// Another participant vetoed the change, so the pending patient is dropped and CCOWPatient
        /// is left as it was.
        /// </summary>
        private void ContextorCanceledEvent()
        {
            _pendingPatient = null;
            // Restores the value saved by the pending handler, so a canceled change leaves the
            // flag as it was before the change began.
            HaveCCOWPatientData = _priorHaveData;
            Console.WriteLine("CCOW Patient canceled");
        }

        private void ContextorCommittedEvent()
        {
            // A null pending patient, left by a pending event with a null collection, keeps the
            // old CCOWPatient, yet the flag is still set true.
            if (_pendingPatient != null)
                CCOWPatient = _pendingPatient;
            _pendingPatient = null;
            HaveCCOWPatientData = true;
            Console.WriteLine("CCOW Patient committed");
        }

        /// <summary>
        /// Builds the pending patient from the proposed context; it replaces CCOWPatient and the flag
        /// is set only on commit. A null collection leaves the flag false.
        /// </summary>
        private void ContextorPendingEvent(object contextItemCollection)
        {
            // Saved before clearing so ContextorCanceledEvent can restore it.
            _priorHaveData = HaveCCOWPatientData;
            _pendingPatient = null;
            // Cleared while a change is pending, so readers don't take a patient that may still be
            // vetoed.
            HaveCCOWPatientData = false;
            if (contextItemCollection == null)
                return;

            _pendingPatient = new CCOWPatientInfo();
            ContextItemCollection items = (ContextItemCollection)contextItemCollection;

            // Later items overwrite earlier ones, so if several DFN items with different site
            // suffixes arrive, the last one wins.
            foreach (ContextItem item in items)
            {
                if (item.Name == CCOW_PATIENT_CO_NAME)
                    _pendingPatient.Name = item.Value.Piece("^", 1) + "," + item.Value.Piece("^", 2);
                if (item.Name.StartsWith(CCOW_PATIENT_ID_MRN_DFN))
                    _pendingPatient.DFN = item.Value;

                if (item.Name.StartsWith(CCOW_PATIENT_ID_MRN_NATIONAL_ID_NUMBER))
                    _pendingPatient.NationalID = item.Value;
            }

            // Answers the survey after staging; the staged patient becomes current only through
            // the committed handler.
            Contextor.SetSurveyResponse("accept_conditional");
        }
        #endregion

        #region CCOW Helpers
        /// <summary>
        /// CCOWSetPatient() -  Used to set the patient for CCOW.
        /// </summary>
        /// <param name="ptName">Patient's Name</param>
        /// <param name="ptSite">Patient ID site</param>
        /// <param name="ptID">Patient ID (DFN)</param>
        public void CCOWSetPatient(string ptName, string ptSite, string ptID, string ptICN, ContextorControl contextor)
        {
            // A null contextor makes the call a no-op.
            if (contextor == null)
                return;

            try
            {
                contextor.StartContextChange();

                ContextItemCollection items = (ContextItemCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_COLLECTION_CLSID)));
                ContextItem item = (ContextItem)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_CLSID)));

                // The site is appended to the DFN item name, e.g. site 500 gives
                // patient.id.mrn.dfn_500.
                item.Name = CCOW_PATIENT_ID_MRN_DFN + ptSite;
                item.Value = ptID;
                items.Add(item);

                // Each entry gets its own freshly created item object before being added.
                item = (ContextItem)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_CLSID)));
                item.Name = CCOW_PATIENT_ID_MRN_NATIONAL_ID_NUMBER;
                item.Value = ptICN;
                items.Add(item);

                item = (ContextItem)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_CLSID)));
                item.Name = CCOW_PATIENT_CO_NAME;
                item.Value = ptName;
                items.Add(item);

                // The inner try logs a failed EndContextChange and carries on to read
                // CurrentContext, while errors in building the items reach the outer catch and its
                // message box.
                try
                {
                    UserResponse ur = contextor.EndContextChange(true, items);
                }
                catch (Exception exc) {
                    TraceLog.LogException(GetType().Name, "CCOWSetPatient", exc);
                }

                ContextItemCollection cgrp = contextor.CurrentContext;
            }
            catch (Exception e)
            {
                string msg = e.Message;
                MessageBox.Show(msg, "CCOWSetPatient");
                Console.WriteLine("{0}", "CCOWSetPatient error is " + msg);
            }
        }

        /// <summary>
        /// Declares the user to CCOW.
        /// </summary>
        /// <param name="uname">Users's Name</param>
        /// <param name="token">CCOW token</param>
        /// <param name="domain">domain name</param>
        public void CCOWSetUser(string uname, string token, string domain, string vpid, ContextorControl contextor)
        {
            if (contextor == null)
                return;

            try
            {
                contextor.StartContextChange();
                ContextItemCollection items = (ContextItemCollection)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_COLLECTION_CLSID)));
                ContextItem item = (ContextItem)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CONTEXT_ITEM_CLSID)));

                // Logon id carries the domain string, logon name and user name both carry uname,
                // and vpid may be null, as StartCCOW passes it.
                item.Name = CCOW_LOGON_ID;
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

                // Unlike CCOWSetPatient, a failure here is only written to the console, with no
                // message box.
                UserResponse ur = contextor.EndContextChange(true, items);
            }
            catch (Exception e)
            {
                string msg = e.Message;
                Console.WriteLine("{0}", "CCOWSetUser error is " + msg);
            }
        }

        public string GetCCOWHandle()
    {
        // An empty result signals failure; StartCCOW then skips joining the context.
        string Result = "";
        try
        {
            OVIDDataTableRepository broker = OVIDDataTableRepository.Instance;
            string[][] RPCResult = broker.CallVistaRpc(Keys.RpcCalls.CCOWGetToken, null, false);

            // Only the first row is read: column 0 is the token and column 1 holds the domain name
            // and IEN as ^ pieces 1 and 2.
            if (RPCResult != null)
            {
                // these are shared between BrokerBase and OrderCacheDataTableRepository
                Result = RPCResult[0][0];
                Keys.CCOWDomainName = RPCResult[0][1].Piece("^", 1);
                Keys.CCOWDomainIEN = RPCResult[0][1].Piece("^", 2);
            }

            // This second RPC runs even if the first returned null, so the pass codes can be set
            // without a token.
            RPCResult = broker.CallVistaRpc(Keys.RpcCalls.CCOWVaultParam, null, false);
            if (RPCResult != null)
            {
                _passCode1 = RPCResult[0][0];
                _passCode2 = RPCResult[0][1];
            }
        }
        catch
        {
            // Any exception, even one after the token was read, resets the result to empty, so
            // StartCCOW returns false.
            Result = "";
        }
        return Result;
    }

    public void Dispose() {
        // Leaves with the most recent coupon, then suppresses the finalizer so the leave is not
        // repeated.
        Manager?.LeaveCommonContext(Manager.MostRecentContextCoupon);
        GC.SuppressFinalize(this);
    }
#endregion CCOW Helpers
}
}
