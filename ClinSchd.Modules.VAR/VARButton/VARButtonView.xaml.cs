/*
 * Code-behind for the ribbon's request button. A click publishes VAR_LaunchRequestDialog through
 * the shared event aggregator. The view also offers confirm and alert prompts, both routed through
 * Keys.
 */
using System.Windows;
using System.Windows.Controls;
using ClinSchd.Infrastructure;
using ClinSchd.Modules.VAR.Events;
using Microsoft.Practices.Composite.Events;

namespace ClinSchd.Modules.VAR.VARButton
{
    /// <summary>The button the ribbon shows; it opens the request list.</summary>
    public partial class VARButtonView : UserControl, IVARButtonView
    {
        private readonly IEventAggregator _eventAggregator;

        public VARButtonView(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            InitializeComponent();
        }

        public bool ConfirmUser(string message, string caption)
        {
            return Keys.ConfirmUser(this, message, caption, false, MessageBoxImage.Question);
        }

        public void AlertUser(string message, string caption)
        {
            // Window.GetWindow gives the window that holds this control, or null if the control is
            // not yet in one.
            Keys.AlertUser(Window.GetWindow(this), message, caption, MessageBoxImage.Asterisk);
        }

        private void VARButton_Click(object sender, RoutedEventArgs e)
        {
            // The payload is the runtime type name, which is "VARButtonView" for this class.
            _eventAggregator.GetEvent<VAR_LaunchRequestDialog>().Publish(GetType().Name);
        }
    }
}
