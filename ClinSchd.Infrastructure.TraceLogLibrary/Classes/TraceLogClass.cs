/*
 * Holds the in-memory trace log behind TraceLogBase and the WPF window that displays it. Logging
 * calls pass through only while the enabled flag is set; the constructor turns it on when a
 * command-line argument contains /trace. They hand their data to a lazily created
 * TraceLogViewModel. CreateLogViewer builds the viewer window on demand and wires the view model's
 * message, search and sort requests to it. The window's Closing handler undoes that wiring and
 * drops the reference, so the next view call starts fresh. AttachToSystemMenu adds a Show Trace
 * Log item and a message hook that opens the viewer when the item is chosen.
 */
using ClinSchd.Infrastructure.TraceLogLibrary.Models;
using ClinSchd.Infrastructure.TraceLogLibrary.ViewModels;
using ClinSchd.Infrastructure.TraceLogLibrary.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using SearchView = 
    ClinSchd.Infrastructure.TraceLogLibrary.Views.SearchView;
using TraceLogViewModel = 
    ClinSchd.Infrastructure.TraceLogLibrary.ViewModels.TraceLogViewModel;
using SearchViewModel = 
    ClinSchd.Infrastructure.TraceLogLibrary.ViewModels.SearchViewModel;


namespace ClinSchd.Infrastructure.TraceLogLibrary.Classes
{
    /// <summary>
    /// This singleton class manages the in memory debug log that is built at
    /// runtime.
    /// </summary>
    public class TraceLogClass
    {
        /// <summary>
        /// Created here only when logging starts enabled. Everything else reaches it through
        /// InternalLog, which fills it in on first use.
        /// </summary>
        TraceLogViewModel _traceLogViewModel;
        
        /// <summary>
        /// The one viewer window, or null when none is open. CreateLogViewer sets it and the
        /// Closing handler clears it.
        /// </summary>
        TraceLogViewer _traceLogView;

        bool _enabled;
        /// <summary>
        /// Set by AttachToSystemMenu; decides whether the menu item opens the viewer as a dialog or
        /// as a modeless window.
        /// </summary>
        bool _showModal;

        #region Windows API Variables

        const int WM_SYSCOMMAND = 0x0112;
        const int MF_SEPARATOR = 0x00000800;
        const int MF_TRACE_LOG = 0x00000400;
        /// <summary>
        /// Command id of the inserted menu item; WindowCommandHandler compares WM_SYSCOMMAND's
        /// wParam against it.
        /// </summary>
        const int SETTINGS_SYS_MENU_ID = 1000;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern bool InsertMenu(IntPtr hMenu, int wPosition, int wFlags, int wIDNewItem, string lpNewItem);

        #endregion Windows API Variables

        bool _useSoftwareRendering = false;

        public TraceLogClass()
        {
            // Matching is by substring and ignores case, so /TRACE or /traceLog both enable
            // logging, while /AutoDumpTrace alone does not.
            var parms = new List<string>(Environment.GetCommandLineArgs());
            _enabled =
                (parms.FindAll(a => a.IndexOf("/trace", StringComparison.OrdinalIgnoreCase) >= 0).Count > 0);

            // The in-memory log is built here only when logging is on; otherwise on first use.
            if (_enabled)
                this._traceLogViewModel = new TraceLogViewModel();

            // AutoDump is read only when /trace is also present; otherwise it is left untouched.
            if (_enabled)
                AutoDump = (parms.FindAll(a => a.IndexOf("/AutoDumpTrace", StringComparison.OrdinalIgnoreCase) >= 0).Count > 0);
        }

        public string DumpFileLocation
        {
            get { return this.InternalLog.DumpFileLocation; }
            set { this.InternalLog.DumpFileLocation = value; }
        }

        public void DumpLogToFile(string fileName)
        {
            InternalLog.ExportToXML(fileName);
        }

        /// <summary>
        /// If(true), then the log can automatically write itself in XML form to a file.
        /// </summary>
        public bool AutoDump
        {
            get { return this.InternalLog.AutoDump; }
            set { this.InternalLog.AutoDump = value; }
        }

        public void ClearLog()
        {
            InternalLog.ClearCommand.Execute(null);
        }

        /// <summary>
        /// This bool determines whether TraceLog will function or not
        /// </summary>
        public bool Enabled
        {
            // Enabling at run time doesn't build the view model here; the first call through
            // InternalLog does.
            get { return this._enabled; }
            set { this._enabled = value; }
        }

        /// <summary>
        /// This function hook's the Shell's menu system to allow the TraceLog to be invoked from the menu system
        /// </summary>
        /// <param name="handle">HwND handle of the Window to hook</param>
        public void AttachToSystemMenu(IntPtr handle, bool showModal)
        {
            // When logging is disabled, neither the menu item nor the hook is added, and enabling
            // later doesn't add them.
            if (_enabled)
            {
                this._showModal = showModal;
                IntPtr m = GetSystemMenu(handle, false);
                // A separator goes at position 5, then the item at 6, both inside the window's
                // existing system menu.
                InsertMenu(m, 5, MF_SEPARATOR | MF_TRACE_LOG, 0, string.Empty);
                InsertMenu(m, 6, MF_TRACE_LOG, SETTINGS_SYS_MENU_ID, "Show Trace Log");
                // FromHwnd returns null for a window without an HwndSource, and then no hook is
                // attached.
                HwndSource.FromHwnd(handle)?.AddHook(new HwndSourceHook(this.WindowCommandHandler));
            }
        }

        public string FormatExceptionMessage(string className, string methodName,
                                             Exception exception)
        {
            // Builds an exception entry with item number 0 just to use its formatting. The entry
            // is not added to the log, and the enabled flag is not checked.
            LogItemModel lItem = new LogItemModel(0, className, methodName, exception);
            return lItem.MessageText;
        }

        private TraceLogViewModel InternalLog
        {
            // Creates the view model on first access. Members that don't check the enabled flag,
            // such as dumping, clearing and the max count, therefore always have a log to act on.
            get { return this._traceLogViewModel ?? (this._traceLogViewModel = new TraceLogViewModel()); }
        }

        public string SessionID { get; set; }

        public void LogException(string className, string methodName, Exception exception)
        {
            if (_enabled)
            {
                // A failure while queuing is shown in a message box rather than thrown to the
                // caller; the other two log methods do the same.
                try
                {
                    InternalLog.Enqueue(className, methodName, exception);
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            }
        }

        public void LogInfo(string classText, string typeText, string messageText)
        {
            if (_enabled)
            {
                try
                {
                    InternalLog.Enqueue(classText, typeText, messageText);
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            }
        }

        public void LogRPCInfo(string rpcName, object parameters, object response, List<TimeSpan?> executeTimesList = null)
        {
            if (_enabled)
            {
                try
                {
                    InternalLog.Enqueue(rpcName, parameters, response, executeTimesList);
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            }
        }

        /// <summary>
        /// This method builds an XML String, from the current contents of the log.
        /// </summary>
        public string ReadLog()
        {
            return this.InternalLog.ReadLog();
        }

        /// <summary>
        /// An open window is reused; only its title and DataContext change. The handlers are
        /// attached to InternalLog, not to viewModel, and only when the window is first built. If
        /// building fails, the error is shown and false is returned.
        /// </summary>
        bool CreateLogViewer(TraceLogViewModel viewModel, string title = "Trace Log")
        {
            try
            {
                if (this._traceLogView == null)
                {
                    this._traceLogView = new TraceLogViewer(this.UseSoftwareRendering);
                    // The callback closes the window, which raises Closing and so clears
                    // _traceLogView.
                    viewModel.CloseCallback = new System.Action<LogItemModel>(o => this._traceLogView.Close());
                    this._traceLogView.Closing += this._traceLogView_Closing;

                    this.InternalLog.SetMessageBoxRequestHandler(_traceLogView.ShowMessage, subscribe: true);
                    this.InternalLog.SetSearchBoxRequestHandler(this.SearchTextRequestHandler, subscribe: true);
                    this.InternalLog.SetSortedHandler(_traceLogView.SortedHandler, subscribe: true);
                }
                this._traceLogView.Title = title;
                this._traceLogView.DataContext = viewModel;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return false;
        }

        public bool UseSoftwareRendering
        {
            get { return _useSoftwareRendering; }
            set { _useSoftwareRendering = value; }
        }

        public void ViewExternalLog(string sourceXML, string title)
        {
            if (_enabled)
            {
                // The XML gets its own view model, so viewing it leaves the in-memory log
                // untouched.
                TraceLogViewModel newLog = new TraceLogViewModel(sourceXML);
                if (CreateLogViewer(newLog, title))
                {
                    // Setting Topmost on and then off brings the window in front once without
                    // keeping it pinned above others.
                    this._traceLogView.Topmost = true;
                    this._traceLogView.Show();
                    this._traceLogView.Activate();
                    this._traceLogView.Topmost = true;
                    this._traceLogView.Topmost = false;
                    this._traceLogView.Focus();
                }
            }
        }

        public void ViewLog()
        {
            if (_enabled)
            {
                if (CreateLogViewer(InternalLog, "Trace Log"))
                {
                    this._traceLogView.Topmost = true;
                    this._traceLogView.Show();
                    this._traceLogView.Activate();
                    this._traceLogView.Topmost = true;
                    this._traceLogView.Topmost = false;
                    this._traceLogView.Focus();
                }
            }
        }

        public bool ViewExternalLogModal(string sourceXML, string title)
        {
            // Starts at true, so a disabled log or a failed viewer reports true; a null dialog
            // result becomes false.
            bool? response = true;
            if (_enabled)
            {
                TraceLogViewModel newLog = new TraceLogViewModel(sourceXML);
                if (CreateLogViewer(newLog, title))
                    response = this._traceLogView.ShowDialog();
            }
            return response.GetValueOrDefault();
        }

        public bool ViewLogModal()
        {
            bool? response = true;
            if (this._enabled && CreateLogViewer(InternalLog))
                response = this._traceLogView.ShowDialog();

            return response.GetValueOrDefault();
        }

        public void SetMaxLogCount(int maxCount)
        {
            InternalLog.LogMax = maxCount;
        }

        /// <summary>
        /// Clearing the reference here makes the next view call build a new window.
        /// </summary>
        void _traceLogView_Closing(object sender, CancelEventArgs e)
        {
            // Removes the same handlers CreateLogViewer added. This happens before the reference
            // is cleared, while the view's methods can still be named.
            this.InternalLog.SetSearchBoxRequestHandler(this.SearchTextRequestHandler, subscribe: false);
            this.InternalLog.SetMessageBoxRequestHandler(_traceLogView.ShowMessage, subscribe: false);
            this.InternalLog.SetSortedHandler(_traceLogView.SortedHandler, subscribe: false);
            this._traceLogView = null;
        }

        /// <summary>
        /// Shows a modal search dialog seeded with searchText. Returns true and replaces searchText
        /// only when the dialog's callback receives a non-null string. A null string, or closing
        /// the window some other way, returns false and leaves searchText as it was.
        /// </summary>
        public bool SearchTextRequestHandler(object sender, ref string searchText)
        {
            bool results = false;
            // A ref parameter can't be captured by a lambda, so the value is copied to a local and
            // written back after the dialog closes.
            var text = searchText;
            SearchView usrdlg = new SearchView { Owner = this._traceLogView };
            SearchViewModel model = new SearchViewModel
            {
                Title = "Search Type",
                PromptText = "Look for . . .",
                SearchText = text,
                CloseCallback = new System.Action<string>(retval =>
                {
                    results = (retval != null);
                    text = retval;
                    usrdlg.Close();
                })
            };
            usrdlg.DataContext = model;
            usrdlg.ShowDialog();
            if (results)
                searchText = text;

            return results;
        }

        public int? LogItemOpen(string classText, string typeText, string messageText)
        {
            // These calls don't check the enabled flag and reach the log even while logging is
            // disabled.
            return InternalLog.LogItemOpen(classText, typeText, messageText);
        }

        public void LogItemUpdate(int? itemNo, string logText)
        {
            InternalLog.LogItemUpdate(itemNo, logText);
        }

        public void LogItemClose(int? itemNo, string logText)
        {
            InternalLog.LogItemClose(itemNo, logText);
        }

        IntPtr WindowCommandHandler(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only the inserted item's command is handled. Every other message returns zero with
            // handled unchanged, so WPF processes it normally.
            if (msg == WM_SYSCOMMAND && wParam.ToInt32() == SETTINGS_SYS_MENU_ID)
            {
                if (this._showModal)
                    this.ViewLogModal();
                else
                    this.ViewLog();

                handled = true;
            }

            return IntPtr.Zero;
        }
    }
}
