/*
 * Code-behind for the reports list view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace ClinSchd.Modules.Reports.Reports
{
    public partial class ReportsView : UserControl, IReportsView
    {
        public ReportsView()
        {
            InitializeComponent();
        }
    }
}
