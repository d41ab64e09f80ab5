/*
 * Exposes one shared TraceLogClass through static members, so callers can log, view and dump the
 * trace without holding an instance. Every member reaches the log through Instance, which builds
 * the single TraceLogBase on first use; that constructor creates the TraceLogClass everything
 * forwards to. This class keeps no state of its own. Enabling, limits, viewing and dumping all
 * land on the same inner object, so a setting made through one member is seen by every other.
 */
using System;
using System.Collections.Generic;
using System.Windows.Interop;

namespace ClinSchd.Infrastructure.TraceLogLibrary.Classes
{
    /// <summary>
    /// This class will be the outside world's view of the Log
    /// </summary>
    public sealed class TraceLogBase
    {
        /// <summary>
        /// Direct access to the class implementation
        /// </summary>
        readonly TraceLogClass Internal;

        #region Instance Implementation
        /// <summary>
        /// The empty static constructor stops the runtime from initialising instance early. The
        /// shared TraceLogBase is therefore built the first time Nested.instance is read, which
        /// only Instance does.
        /// </summary>
        class Nested
        {
            static Nested()
            {
            }
            public Nested()
            {
            }

            internal static readonly TraceLogBase instance = new TraceLogBase();
        }
        /// <summary>
        /// The Singleton (only way to access this class)
        /// </summary>
        public static TraceLogBase Instance
        {
            get
            {
                return Nested.instance;
            }
        }
        #endregion Instance Implementation

        public static bool AutoDump
        {
            get { return Instance.Internal.AutoDump; }
            set { Instance.Internal.AutoDump = value; }
        }

        public static string DumpFileLocation
        {
            get { return Instance.Internal.DumpFileLocation; }
            set { Instance.Internal.DumpFileLocation = value; }
        }

        public static void AttachToSystemMenu(IntPtr handle, bool showModal = false)
        {
            Instance.Internal.AttachToSystemMenu(handle, showModal);
        }

        public static void ClearLog()
        {
            Instance.Internal.ClearLog();
        }

        /// <summary>
        /// Same as setting Enabled to true. Log calls made while disabled are dropped, not queued
        /// for later.
        /// </summary>
        public static void LogEnabled()
        {
            TraceLogBase.Enabled = true;
        }

        public static void LogDisabled()
        {
            TraceLogBase.Enabled = false;
        }

        public static bool Enabled
        {
            get { return Instance.Internal.Enabled; }
            set { Instance.Internal.Enabled = value; }
        }


        /// <summary>
        /// This method exports the contents of the Log to an XML String and returns the string;
        /// </summary>
        /// <returns></returns>
        public static string ReadLog()
        {
            return Instance.Internal.ReadLog();
        }

        public static string SessionID
        {
            get { return Instance.Internal.SessionID; }
            set { Instance.Internal.SessionID = value; }
        }

        public static void DumpLogToFile(string fileName)
        {
            Instance.Internal.DumpLogToFile(fileName);
        }

        public static string FormatExceptionMessage(string className, string methodName, Exception exception)
        {
            return Instance.Internal.FormatExceptionMessage(className, methodName, exception);
        }

        public static void LogException(string className, string methodName, Exception exception)
        {
            Instance.Internal.LogException(className, methodName, exception);
        }

        public static void LogInfo(string classText, string typeText, string messageText)
        {
            Instance.Internal.LogInfo(classText, typeText, messageText);
        }

        /// <summary>
        /// executeTimesList is optional. When it is given, each entry becomes a numbered
        /// execution-time line in the entry's header.
        /// </summary>
        public static void LogRPCInfo(string rpcName, object parameters, object response, List<TimeSpan?> executeTimesList = null)
        {
            Instance.Internal.LogRPCInfo(rpcName, parameters, response, executeTimesList);
        }

        public static bool UseSoftwareRendering
        {
            get { return Instance.Internal.UseSoftwareRendering; }
            set { Instance.Internal.UseSoftwareRendering = value; }
        }

        public static void ViewExternalLog(string sourceXML, string title)
        {
            Instance.Internal.ViewExternalLog(sourceXML, title);
        }

        public static void ViewLog()
        {
            Instance.Internal.ViewLog();
        }

        /// <summary>
        /// Returns the dialog result, or true when logging is disabled or the viewer could not be
        /// built.
        /// </summary>
        public static bool ViewExternalLogModal(string sourceXML, string title)
        {
            return Instance.Internal.ViewExternalLogModal(sourceXML, title);
        }

        public static bool ViewLogModal()
        {
            return Instance.Internal.ViewLogModal();
        }

        public static void SetMaxLogCount(int maxCount)
        {
            Instance.Internal.SetMaxLogCount(maxCount);
        }


        /// <summary>
        /// These three are instance methods, yet they act on the shared Instance rather than on
        /// this object's own inner log.
        /// </summary>
        public int? LogItemOpen(string classText, string typeText, string messageText)
        {
            return Instance.Internal.LogItemOpen(classText, typeText, messageText);
        }

        public void LogItemUpdate(int? itemNo, string logText)
        {
            Instance.Internal.LogItemUpdate(itemNo, logText);
        }


        public void LogItemClose(int? itemNo, string logText)
        {
            Instance.Internal.LogItemClose(itemNo, logText);
        }


        /// <summary>
        /// Each call builds a fresh TraceLogClass, which reads the command line to decide Enabled
        /// and AutoDump.
        /// </summary>
        public TraceLogBase()
        {
            this.Internal = new TraceLogClass();

        }

    }
}
