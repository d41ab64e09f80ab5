/*
 * Code-behind for the booking status window: when the window loads it applies the shared rendering
 * mode, and it keeps the grid's selected row scrolled into view.
 */
using System.Windows;
using System.Windows.Controls;
using static BELBERIA.Presentation.Infrastructure.Resources.TELDANOMessageWindowDisplayEnum;
using static BELBERIA.Presentation.Infrastructure.Resources.TELDANOMessageWindowResultEnum;
using static BELBERIA.Presentation.Infrastructure.Resources.TELDANOMessageWindowSeverityEnum;
using Telerik.Windows.Controls;

namespace ClinSchd.Modules.FindAppt.FindAppt
{
    public partial class BookingStatusView : Window
    {
        public BookingStatusView()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Infrastructure.Keys.SetRenderingMode(this);
        }

        /// <summary>
        /// Assumes the event comes from a RadGridView; on a null selection it does not scroll.
        /// </summary>
        private void BookingStatusGrid_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            var reqGrid = (RadGridView)sender;
            if (reqGrid.SelectedItem != null)
                reqGrid.ScrollIntoView(reqGrid.SelectedItem);
        }
    }
}
