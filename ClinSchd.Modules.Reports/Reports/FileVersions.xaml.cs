using System.Windows.Controls;

namespace ClinSchd.Modules.Reports.Reports
{

    /// <summary>
    /// Interaction logic for FileVersions.xaml
    /// </summary>
    public partial class FileVersions : UserControl
    {
        /// <summary>
        /// The XAML holds only an empty Grid, so this control shows nothing.
        /// </summary>
        public FileVersions()
        {
            InitializeComponent();
        }        

    }
}
