/*
 * Code-behind of the request list window: it binds to VARPresentationModel, offers alerts and
 * confirmations through Keys, and exposes grid helpers that clear sorting and filtering, scroll to
 * the selection or take focus.
 */
using System.Windows;
using System.Windows.Input;
using ClinSchd.Infrastructure;

namespace ClinSchd.Modules.VAR.VAR
{
    public partial class VARView : Window, IVARView
    {
        public VARView()
        {
            InitializeComponent();
            Loaded += (sender, e) => Keys.SetRenderingMode(this);
        }

        public VARPresentationModel Model
        {
            get => DataContext as VARPresentationModel;
            set => DataContext = value;
        }

        public bool ConfirmUser(string message, string caption)
        {
            return Keys.ConfirmUser(this, message, caption, false, MessageBoxImage.Question);
        }

        public void AlertUser(string message, string caption)
        {
            Keys.AlertUser(this, message, caption, MessageBoxImage.Asterisk);
        }

        public void ClearSortFilerDescriptors()
        {
            // Drops both user sorting and filtering, so the grid shows the list in collection
            // order.
            RequestGrid.SortDescriptors.Clear();
            RequestGrid.FilterDescriptors.Clear();
        }

        public void ScrollSelectedRequestIntoView()
        {
            if (RequestGrid.SelectedItem != null)
                RequestGrid.ScrollIntoView(RequestGrid.SelectedItem);
        }

        public void SetFocus()
        {
            RequestGrid.Focus();
        }

        private void RequestGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Runs through the command's guard, so a double-click with no selected request does
            // nothing.
            if (Model.RequestSelectedCommand.CanExecute(null))
                Model.RequestSelectedCommand.Execute(null);
        }
    }
}
