/*
 * Code-behind for the modeless prerequisites window, owned by the main window. Its Closing handler
 * clears the shared request marker so the controller can open a window for that request again.
 */
using System.Windows.Input;
using System.Windows;
using ClinSchd.Infrastructure;
using System.ComponentModel;



namespace ClinSchd.Modules.Prerequisites.Prerequisites
{
    public partial class PrerequisitesView : Window, IPrerequisitesView
    {
        public PrerequisitesView()
        {
            InitializeComponent();
            Owner = Keys.MainWindow;
            Closing += OnWindowClosing;
        }
        public PrerequisitesPresentationModel Model
        {
            get { return DataContext as PrerequisitesPresentationModel; }
            set { DataContext = value; }
        }

        public void AlertUser(string message, string caption)
        {
            Keys.AlertUser(this, message, caption, MessageBoxImage.Asterisk);
        }
		public bool ConfirmUser(string message, string caption)
		{
			return MessageBox.Show(this, message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
		}
		private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
        }
        private void HotKeyHandler(object sender, KeyEventArgs e)
        {
            // An exact match, so Alt+Shift+C is ignored.
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {

                // While Alt is held WPF reports Key.System and puts the real key in SystemKey;
                // Alt+C only focuses the button.
                var key = e.Key == Key.System ? e.SystemKey : e.Key;
                switch (key)
                {
                    case Key.C:
                        Keyboard.Focus(CloseButton);
                        break;
                }
            }
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        public void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Clears the marker only if it still names this window's request, so closing an older
            // window leaves a newer window's marker intact.
            if (Keys.PrerequisiteWindowRequestIen == Model.AppointmentRequest.ApptRequestIen)
                Keys.PrerequisiteWindowRequestIen = null;
        }
    }
}
