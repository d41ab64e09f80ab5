using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// Base of the models and view models that fetch their data in the background: change
    /// notification, and a worker that runs a piece of work and hands its result to a completion
    /// method (on the calling thread's context), or runs both in line when IsAsync is false.
    /// </summary>
    public abstract class AsyncValidatableModel : INotifyPropertyChanged
    {
        public delegate void WorkCompletedMethod(object sender, RunWorkerCompletedEventArgs e);

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsAsync { get; set; } = true;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void DoWorkAsync(Action<object, DoWorkEventArgs> work, WorkCompletedMethod workCompleted)
        {
            if (!IsAsync)
            {
                var args = new DoWorkEventArgs(null);
                work(this, args);
                workCompleted(this, new RunWorkerCompletedEventArgs(args.Result, null, false));
                return;
            }

            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) => work(s, e);
            worker.RunWorkerCompleted += (s, e) => workCompleted(s, e);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// As above; while the work runs the wait cursor shows (showWaitCursor) and the main window
        /// takes no input (lockMainWindow); the title and message go to the trace log.
        /// </summary>
        public void DoWorkAsync(Action<object, DoWorkEventArgs> work, WorkCompletedMethod workCompleted,
            bool showWaitCursor, bool lockMainWindow = false, string busyTitle = null, string busyMessage = null)
        {
            if (!string.IsNullOrEmpty(busyTitle))
                TraceLog.LogInfo(GetType().Name, busyTitle, busyMessage ?? string.Empty);
            // No flag, no busy state: SetBusy names desktop types, and is left uncalled.
            if (!showWaitCursor && !lockMainWindow)
            {
                DoWorkAsync(work, workCompleted);
                return;
            }

            SetBusy(showWaitCursor, lockMainWindow, true);
            DoWorkAsync(work, (s, e) =>
            {
                SetBusy(showWaitCursor, lockMainWindow, false);
                workCompleted(s, e);
            });
        }

        private static void SetBusy(bool showWaitCursor, bool lockMainWindow, bool busy)
        {
            if (showWaitCursor)
                Mouse.OverrideCursor = busy ? Cursors.Wait : null;
            if (lockMainWindow && Keys.MainWindow != null)
                Keys.MainWindow.IsEnabled = !busy;
        }

        /// <summary>The program's UI thread, for work that must run there.</summary>
        protected Dispatcher Dispatcher
        {
            get { return Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher; }
        }
    }
}
