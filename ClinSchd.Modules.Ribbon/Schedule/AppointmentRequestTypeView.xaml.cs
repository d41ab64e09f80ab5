/*
 * Dialog body that asks for one of two appointment request types and leaves the answer in public
 * members for its host to read after the window closes. OK sets DialogResult true and records the
 * type or NoneChecked, Cancel or unloading without OK sets it false, and both buttons close the
 * parent window. IsDead disables both choices, and Alt+O or Alt+C moves focus to a button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using Telerik.Windows.Controls.Input;

namespace ClinSchd.Modules.Ribbon.Schedule
{
    /// <summary>
    /// Code behind for AppointmentRequestTypeView.xaml
    /// </summary>
    public partial class AppointmentRequestTypeView : UserControl
    {
        /// <summary>
        /// Stays null unless OK is clicked while a radio button is checked.
        /// </summary>
        public string AppointmentRequestType;
        public bool IsDead { get; set; }
        /// <summary>
        /// Set only by the two button handlers; the unload handler reads it to tell OK apart from
        /// any other way out.
        /// </summary>
        public bool DialogResult { get; set; }
        public bool NoneChecked { get; set; }
        public AppointmentRequestTypeView()
        {
            InitializeComponent();

            SetKeyboardFocus();
        }

        private void SetKeyboardFocus()
        {
            BtnOk.Focus();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            // If both were somehow checked, APPT wins; with none checked, which is always the case
            // when IsDead was set, NoneChecked becomes true and the type stays null.
            if (RbApptType.IsChecked == true || RbPtCSchType.IsChecked == true)
                AppointmentRequestType = RbApptType.IsChecked == true ? "APPT" : "PtCSch";
            else
                NoneChecked = true;

            // GetWindow returns null when the control is not hosted in a Window, and then nothing
            // is closed.
            Window parentWindow = Window.GetWindow(this);
            if (parentWindow != null) parentWindow.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;

            Window parentWindow = Window.GetWindow(this);
            if (parentWindow != null) parentWindow.Close();
        }

        /// <summary>
        /// Unloading without OK counts as cancel; a result already set by OK is kept.
        /// </summary>
        private void AppointmentRequestType_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!DialogResult)
                Cancel_Click(sender, e);
        }

        private void ApptRequestType_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);

            // Takes effect only if IsDead is set before the control's Loaded event fires.
            if (IsDead)
            {
                RbApptType.IsChecked = false;
                RbApptType.IsEnabled = false;
                RbPtCSchType.IsChecked = false;
                RbPtCSchType.IsEnabled = false;
            }
        }

        #region Handle hot key Keyboard access

        private void HotKeyHandler(Key k)
        {
            // Only Alt on its own counts, so Alt+Shift+O, for example, does nothing.
            if (Keyboard.Modifiers == ModifierKeys.Alt)
                switch (k)
                {
                    case Key.O:
                        Keyboard.Focus(BtnOk);
                        break;
                    case Key.C:
                        Keyboard.Focus(BtnCancel);
                        break;
                }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
            Key keyPressed = e.Key == Key.System ? e.SystemKey : e.Key;
            HotKeyHandler(keyPressed);
        }

        #endregion Handle hot key Keyboard access
    }
}
