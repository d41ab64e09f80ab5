/*
 * Hosts the MRTC cancel/close dialog as a window whose DataContext is its presentation model. It
 * exposes the window's Close, Owner and ShowDialog through the view interface. It closes the
 * model's status window whenever the dialog closes, and moves focus to the Cancel or Close button
 * on Alt key shortcuts.
 */
using ClinSchd.Modules.FindAppt.FindAppt;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BELBERIA.Presentation.Infrastructure.Views;

namespace ClinSchd.Modules.FindAppt.CancelMRTC
{
    /// <summary>
    /// Interaction logic for ConfirmCloseMRTCRequestView.xaml
    /// </summary>
    public partial class ConfirmCloseMRTCRequestView : Window, IConfirmCloseMRTCRequestView
    {
        #region Constructor
        public ConfirmCloseMRTCRequestView()
        {
            InitializeComponent();

        }
        #endregion Constructor


        #region Implementation of IConfirmCloseMRTCRequestView
        public IConfirmCloseMRTCRequestPresentationModel Model
        {
            // Model is the DataContext itself, so assigning it also binds the window. The getter
            // casts whatever DataContext currently holds.
            get { return (IConfirmCloseMRTCRequestPresentationModel) DataContext;  }
            set { this.DataContext = value; }
        }
        #endregion

        /// <summary>
        /// Explicit interface members that forward to the base Window, so callers holding the
        /// interface can close, own and show the dialog.
        /// </summary>
        void IConfirmCloseMRTCRequestView.Close()
        {
            base.Close();
        }

        Window IConfirmCloseMRTCRequestView.Owner
        {
            get { return base.Owner; }
            set { base.Owner = value; }
        }

        bool? IConfirmCloseMRTCRequestView.ShowDialog()
        {
            return base.ShowDialog();
        }

        private void ConfirmCloseMRTCRequestView_OnClosing(object sender, CancelEventArgs e)
        {
            // Runs on every close, including the title bar button, so the status window never
            // outlives this dialog. It expects Model to be set.
            Model.CloseBookingStatusView();
        }

        private void HotKeyHandler(object sender, KeyEventArgs e)
        {

            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
                // For example, Alt+L arrives as Key.System with SystemKey L and focuses the Close
                // button.
                var key = e.Key == Key.System ? e.SystemKey : e.Key;

                switch (key)
                {
                    case Key.C:
                        Keyboard.Focus(this.CancelButton);
                        break;
                    case Key.L:
                        Keyboard.Focus(this.CloseButton);
                        break;
                }
            }
        }
    }
}
