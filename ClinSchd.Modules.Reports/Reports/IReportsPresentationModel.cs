using System.Collections.ObjectModel;

namespace ClinSchd.Modules.Reports.Reports
{
    public interface IReportsPresentationModel
    {
        IReportsView View { get; }

        /// <summary>One report view per report, in the order they are shown.</summary>
        ObservableCollection<IReportParamsView> Reports { get; }
    }
}
