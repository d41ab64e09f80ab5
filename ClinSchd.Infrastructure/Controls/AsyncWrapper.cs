using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ClinSchd.Infrastructure.Controls
{
    /// <summary>
    /// Wraps a view's content and lays a busy message over it while background work runs.
    /// </summary>
    public class AsyncWrapper : ContentControl
    {
        private readonly Border _busyOverlay;
        private readonly TextBlock _busyTitle = new TextBlock { FontWeight = FontWeights.Bold };
        private readonly TextBlock _busyMessage = new TextBlock();

        public AsyncWrapper()
        {
            var panel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(_busyTitle);
            panel.Children.Add(_busyMessage);
            _busyOverlay = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(160, 255, 255, 255)),
                Child = panel,
                Visibility = Visibility.Collapsed
            };
            Loaded += (s, e) => AddOverlay();
        }

        public void ShowBusyIndicator(string title, string message)
        {
            _busyTitle.Text = title;
            _busyMessage.Text = message;
            _busyOverlay.Visibility = Visibility.Visible;
        }

        public void HideBusyIndicator()
        {
            _busyOverlay.Visibility = Visibility.Collapsed;
        }

        /// <summary>The overlay goes on top of the wrapped content once the content is in place.</summary>
        private void AddOverlay()
        {
            if (_busyOverlay.Parent != null) return;
            var host = new Grid();
            var content = Content as UIElement;
            Content = host;
            if (content != null) host.Children.Add(content);
            host.Children.Add(_busyOverlay);
        }
    }
}
