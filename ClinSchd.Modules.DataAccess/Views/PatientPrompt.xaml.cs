using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ClinSchd.Modules.DataAccess.Views
{
    /// <summary>
    /// A patient selection prompt (restricted record, similar records, death, record flags): its
    /// lines and OK, with Cancel where the user may turn the selection down.
    /// </summary>
    public partial class PatientPrompt : UserControl
    {
        public PatientPrompt(IEnumerable<string> lines, bool canCancel)
        {
            InitializeComponent();
            foreach (var line in lines)
                LstPatientPrompts.Items.Add(line);
            BtnCancel.Visibility = canCancel ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Stays false unless OK is pressed, so closing the window any other way reads as Cancel.
        /// </summary>
        public bool DialogResult { get; private set; }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Window.GetWindow(this)?.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this)?.Close();
        }
    }
}
