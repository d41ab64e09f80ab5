using System.Windows;

namespace ClinSchd.Modules.FindAppt.CancelAppt
{
    /// <summary>Asks who cancelled the appointment, the reason and the remarks.</summary>
    public partial class CancelApptView : Window
    {
        public CancelApptView()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
