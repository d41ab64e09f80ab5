/*
 * Dialog content for closing a wait-list request. The user picks a disposition, and OK sends it
 * with the request's IEN through WaitListDispositionViewModel before the host window closes.
 * DialogResult tells the caller whether the request was closed, and RequestToRemove must be set
 * before OK is pressed.
 */
using System.Windows;
using System.Windows.Controls;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.Navigation.ViewModels;

namespace ClinSchd.Modules.Navigation.Views
{
    /// <summary>
    /// Interaction logic for WaitListDisposition.xaml
    /// </summary>
    public partial class WaitListDisposition : UserControl
    {
        public bool DialogResult { get; set; }

        public WaitListDispositionViewModel WaitListDispositionViewModel { get; set; }

        public Patient PatientToRemove;
        public AppointmentRequest RequestToRemove;

        public WaitListDisposition()
        {
            InitializeComponent();
            WaitListDispositionViewModel = new WaitListDispositionViewModel();
            DataContext = WaitListDispositionViewModel;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, the user is prompted and the dialog stays open, so no remote
            // call is made.
            if (DispositionList.SelectedItem == null)
            {
                MessageBox.Show("Please select a Disposition");
            }
            else
            {
                var dispostionSelctedItem = DispositionList.SelectedItem.ToString();

                // RequestToRemove supplies the IEN; if it is null, this line throws before any
                // call is made.
                WaitListDispositionViewModel.WaitListIen = RequestToRemove.RequestManagmentIen;
                WaitListDispositionViewModel.WaitListDisposition = dispostionSelctedItem;
                // The request is closed before the window is, so a DialogResult of true means
                // CloseWaitListRequest returned without throwing.
                WaitListDispositionViewModel.CloseWaitListRequest();

                DialogResult = true;
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Close();
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Window window = Window.GetWindow(this);
            if (window != null)
                window.Close();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
        }
    }
}
