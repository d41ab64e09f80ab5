/*
 * A WPF window whose bindings come from a presentation model placed in its DataContext; Alt+C
 * moves keyboard focus to the close button, which closes the window.
 */
using ClinSchd.Infrastructure;
using System.Windows;
using System.Windows.Input;

namespace ClinSchd.Modules.ExpandedEntry.ExpandedEntry
{
    public partial class ExpandedEntryView : Window, IExpandedEntryView
    {
        public ExpandedEntryView()
        {
            InitializeComponent();
            // Setting Owner keeps this window above the assigned main window and lets it minimize
            // and close along with it.
            Owner = Keys.MainWindow;
        }

        public ExpandedEntryPresentationModel Model
        {
            // Yields null when DataContext is unset or holds some other type.
            get { return DataContext as ExpandedEntryPresentationModel; }
            set { DataContext = value; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
        }

        private void HotKeyHandler(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
                Key keyPressed = e.Key == Key.System ? e.SystemKey : e.Key;

                switch (keyPressed)
                {
                    case Key.C:
                        // Alt+C only focuses the button; closing still needs a click or
                        // activation.
                        Keyboard.Focus(CloseButton);
                        break;
                }
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
