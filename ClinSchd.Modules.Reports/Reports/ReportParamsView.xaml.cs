using System.Windows;
using System.Windows.Controls;

namespace ClinSchd.Modules.Reports.Reports
{
    public partial class ReportParamsView : UserControl, IReportParamsView
    {
        public ReportParamsView()
        {
            InitializeComponent();
        }

        /// <summary>The report's screen is built and shown the first time it is opened.</summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            if (ReportHost.Content == null)
                ReportHost.Content = ((IReportParamsPresentationModel)DataContext).Report;
        }
    }
}
