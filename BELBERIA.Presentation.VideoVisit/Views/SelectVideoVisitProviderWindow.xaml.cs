/*
 * Provider-picking window: the constructor wraps the given appointment view model in a
 * SelectVideoVisitProviderWindowViewModel that also receives this window, the search box gets
 * focus on load, and a left-button release on the list calls SelectItemMethod.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using BELBERIA.Presentation.VideoVisit.ViewModels;

namespace BELBERIA.Presentation.VideoVisit.Views
{
    /// <summary>
    /// Interaction logic for SelectVideoVisitProviderWindow.xaml
    /// </summary>

    public partial class SelectVideoVisitProviderWindow : Window
    {
        public SelectVideoVisitProviderWindow(
           MakeVideoVisitAppointmentViewModel makeVideoVisitAppointmentViewModel)
        {
            this.InitializeComponent();

            var viewModel = new SelectVideoVisitProviderWindowViewModel(makeVideoVisitAppointmentViewModel, this);
            this.DataContext = viewModel;
        }

        private void SelectProviderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.ProviderSearchText.Focus();
        }

        /// <summary>
        /// The cast relies on DataContext still holding the view model set in the constructor; any
        /// other object there throws InvalidCastException.
        /// </summary>
        private void ListBox_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ((SelectVideoVisitProviderWindowViewModel)this.DataContext).SelectItemMethod(this);
        }
    }
}
