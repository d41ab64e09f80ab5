/*
 * Holds one report's title and the delegate that builds its view, and makes itself its view's data
 * context. Setting Title raises a change notification. Report invokes CreateReport on its first
 * read and returns the stored result after that, so CreateReport must be set before then.
 */
using System;
using System.ComponentModel;

namespace ClinSchd.Modules.Reports.Reports
{
    public class ReportParamsPresentationModel : IReportParamsPresentationModel, INotifyPropertyChanged
    {
        private object _report;
        private string _title;

        public ReportParamsPresentationModel(IReportParamsView view)
        {
            View = view;
            View.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IReportParamsView View { get; }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Title"));
            }
        }

        public Func<object> CreateReport { get; set; }

        public object Report
        {
            // A null result is not stored, so CreateReport runs again on the next read.
            get { return _report ?? (_report = CreateReport()); }
        }
    }
}
