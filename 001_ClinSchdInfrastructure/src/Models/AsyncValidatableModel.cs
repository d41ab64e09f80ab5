using System;
using System.ComponentModel;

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
    }
}
