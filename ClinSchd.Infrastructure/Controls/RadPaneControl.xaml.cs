/*
 * This RadPane subclass raises its own HeaderMouseButtonEvent when the left mouse button is
 * pressed on the header. The event fires before the base handling, which then runs only if no
 * subscriber marked the event handled.
 */
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace ClinSchd.Infrastructure.Controls
{
    /// <summary>
    /// Interaction logic for RadPaneControl.xaml
    /// </summary>
    public partial class RadPaneControl : RadPane
    {
        public RadPaneControl()
        {
            this.InitializeComponent();
        }

        public new event HeaderMouseButtonEventHandler HeaderMouseButtonEvent;
        public new delegate void HeaderMouseButtonEventHandler(object sender, MouseButtonEventArgs e);
        protected override void OnHeaderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (HeaderMouseButtonEvent != null)
                HeaderMouseButtonEvent(sender, e);

            // A subscriber that sets e.Handled to true stops the base RadPane handling from
            // running.
            if (!e.Handled)
                base.OnHeaderMouseLeftButtonDown(sender, e);

        }

    }
}
