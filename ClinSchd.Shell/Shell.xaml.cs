/*
 * The main window, built from its XAML; the bootstrapper attaches regions and shows it.
 */
using System.Windows;

namespace ClinSchd.Shell
{
    public partial class Shell : Window
    {
        public Shell()
        {
            InitializeComponent();
        }
    }
}
