using System;

namespace ClinSchd.Modules.Reports.Reports
{
    public class ReportParamsPresentationModel : IReportParamsPresentationModel
    {
        private object _report;

        public ReportParamsPresentationModel(IReportParamsView view)
        {
            View = view;
            View.DataContext = this;
        }

        public IReportParamsView View { get; }

        public string Title { get; set; }

        public Func<object> CreateReport { get; set; }

        public object Report
        {
            get { return _report ?? (_report = CreateReport()); }
        }
    }
}
