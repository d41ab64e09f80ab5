using System.Windows;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Hosts a view in its own window, owned by the main window when it is shown. A modal
    /// launch returns once the window has closed, so callers read the view's results right after.
    /// </summary>
    public static class CLaunchWindow
    {
        public static void LaunchWindow(object content, string title, int height, int width, string name, bool canResize, bool isModal)
        {
            LaunchWindow(content, title, width, height, name, canResize, isModal, false, true);
        }

        /// <summary>
        /// Width before height; a tool window has the small caption; an owned window stays over the
        /// main window and is listed in its OwnedWindows.
        /// </summary>
        public static void LaunchWindow(object content, string title, int width, int height, string name, bool canResize,
            bool isModal, bool isToolWindow, bool isOwned, System.Windows.Media.Brush background = null)
        {
            LaunchWindow(content, title, height, width, double.NaN, double.NaN, name, canResize, isModal, isToolWindow, isOwned, background);
        }

        /// <summary>Height before width, then the window's top and left on the screen.</summary>
        public static void LaunchWindow(object content, string title, int height, int width, double top, double left,
            string name, bool canResize, bool isModal, bool isToolWindow)
        {
            LaunchWindow(content, title, height, width, top, left, name, canResize, isModal, isToolWindow, true, null);
        }

        private static void LaunchWindow(object content, string title, int height, int width, double top, double left,
            string name, bool canResize, bool isModal, bool isToolWindow, bool isOwned, System.Windows.Media.Brush background)
        {
            var window = new Window
            {
                Content = content,
                Title = title,
                Height = height,
                Width = width,
                ResizeMode = canResize ? ResizeMode.CanResize : ResizeMode.NoResize,
                WindowStartupLocation = double.IsNaN(top) ? WindowStartupLocation.CenterOwner : WindowStartupLocation.Manual,
                WindowStyle = isToolWindow ? WindowStyle.ToolWindow : WindowStyle.SingleBorderWindow,
                Owner = isOwned && Keys.MainWindow != null && Keys.MainWindow.IsVisible ? Keys.MainWindow : null
            };
            if (!double.IsNaN(top))
            {
                window.Top = top;
                window.Left = left;
            }
            if (background != null)
                window.Background = background;
            if (!string.IsNullOrEmpty(name))
                window.Name = name;

            if (isModal)
                window.ShowDialog();
            else
                window.Show();
        }
    }
}
