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
            var window = new Window
            {
                Content = content,
                Title = title,
                Height = height,
                Width = width,
                ResizeMode = canResize ? ResizeMode.CanResize : ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Keys.MainWindow != null && Keys.MainWindow.IsVisible ? Keys.MainWindow : null
            };
            if (!string.IsNullOrEmpty(name))
                window.Name = name;

            if (isModal)
                window.ShowDialog();
            else
                window.Show();
        }
    }
}
