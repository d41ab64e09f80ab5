/*
 * Holds the ordered list of report views and makes itself the data context of the view that shows
 * them. The list is created once and never replaced.
 */
using System.Collections.ObjectModel;

namespace ClinSchd.Modules.Reports.Reports
{
    public class ReportsPresentationModel : IReportsPresentationModel
    {
        public ReportsPresentationModel(IReportsView view)
        {
            View = view;
            View.DataContext = this;
        }

        public IReportsView View { get; }

        public ObservableCollection<IReportParamsView> Reports { get; } = new ObservableCollection<IReportParamsView>();
    }
}
