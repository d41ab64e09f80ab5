using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using ClinSchd.Infrastructure;

namespace ClinSchd.Modules.Navigation.Views
{
    /// <summary>
    /// Interaction logic for ReqMngmtBrowser.xaml
    /// </summary>
    public partial class ReqMngmtBrowser
    {
        /// <summary>
        /// Loads the fixed start page as soon as the control is built, before Loaded runs.
        /// </summary>
        public ReqMngmtBrowser()
        {
            InitializeComponent();
            var currentHost = new Uri("http://www.portal.example");
            RequestManagementBrowser.Navigate(currentHost);
        }

        // simple event handler to display the navigation URL
        // See the documentation for WebBrowser.Navigating for event argument information.
        private void wbSample_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Runs for every navigation, including links followed inside the page, so the address
            // box tracks the page being loaded.
            TxtUrl.Text = e.Uri.OriginalString;
        }

        // can execute the back command if the web browser is not null and it can go back to a previous page.
        private void BrowseBack_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RequestManagementBrowser != null && RequestManagementBrowser.CanGoBack;
        }

        // back command goes to the previously visited page.
        private void BrowseBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RequestManagementBrowser.GoBack();
        }

        // can execute the forward command if the web browser is not null and is able to go forward to a page.
        private void BrowseForward_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RequestManagementBrowser != null && RequestManagementBrowser.CanGoForward;
        }

        // command goes to the next page in the navigation set.
        private void BrowseForward_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RequestManagementBrowser.GoForward();
        }

        // refresh command causes the web browser to refresh the current page. 
        private void BrowseRefresh_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RequestManagementBrowser.Refresh();
        }

        // can execute the 'Go to Page' command if the URL textbox contains text.
        private void GoToPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = TxtUrl != null && !string.IsNullOrEmpty(TxtUrl.Text);
        }

        // navigate to a destination specified by a URI
        // using the WebBrowser.Source property.
        // you can only specify a Source as a result of clicking the 'Go to Page' button.
        private void GoToPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!TxtUrl.Text.StartsWith("http", StringComparison.Ordinal))
                TxtUrl.Text = "http://" + TxtUrl.Text;
            // The prefixed text is written back first, so the box shows the address actually
            // requested. Text that still is not an absolute URI is not navigated to.
            Uri destination;
            if (!Uri.TryCreate(TxtUrl.Text, UriKind.Absolute, out destination))
                return;
            RequestManagementBrowser.Navigate(destination);
        }

        // handles text getting focus and selects the whole text.
        private void TxtUrl_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the whole address on focus lets typing replace it outright.
            var argument = e.OriginalSource as TextBox;
            if (argument != null)
            {
                Keyboard.Focus(argument);
                argument.SelectAll();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
        }
    }
}
