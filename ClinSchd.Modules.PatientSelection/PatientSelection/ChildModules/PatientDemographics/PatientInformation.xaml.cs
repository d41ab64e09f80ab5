/*
 * Code-behind for the patient demographics editor. On load it hooks its host window's Closing
 * event. It handles the Verify Demographics, OK and Cancel buttons, limits keystrokes in phone and
 * number boxes, and provides Alt hotkeys. When the editor was opened from the check-in window,
 * each close path publishes one demographic event through the model. Each button clears
 * ShouldPublishEvent before it closes the window, so the Closing handler does not publish a second
 * CANCEL after the button's own event.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using BELBERIA.Presentation.Infrastructure.Resources;
using BELBERIA.Presentation.Infrastructure.Views;
using System.Diagnostics.CodeAnalysis;

namespace ClinSchd.Modules.PatientSelection.PatientSelection.ChildModules.PatientDemographics
{
    /// <summary>
    /// Interaction logic for PatientInformation.xaml
    /// </summary>
    public partial class PatientInformation : UserControl, IPatientInformation
    {

        public PatientInformation()
        {
            InitializeComponent();
            // Starts true, so a close that does not come from a button, such as the title-bar
            // close, publishes CANCEL from window_Closing.
            ShouldPublishEvent = true;
            // Window.GetWindow only finds the host window once the control sits in a window's
            // visual tree, so the Closing hook is attached on Loaded and not in the constructor.
            Loaded += (s, e) =>
            {
                CmbMaritalStatus.Focus();
                PatientInformation_OnLoad(s, e);
            };
        }

        public IPatientInformationPresentationModel Model
        {
            // Yields null when DataContext holds some other IPatientInformationPresentationModel
            // implementation, because the cast targets the concrete class.
            get { return DataContext as PatientInformationPresentationModel;  }
            set { DataContext = value; }
        }

        /// <summary>
        /// A plain property set by OK (true) and Cancel (false); it is separate from the host
        /// window's own DialogResult.
        /// </summary>
        public bool DialogResult { get; set; }
        private bool ShouldPublishEvent { get; set; }

        private void PatientInformation_OnLoad(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null) window.Closing += window_Closing;
        }

        private void window_Closing(object sender, CancelEventArgs e)
        {
            if (this.Model.IsFromCheckinWindow && ShouldPublishEvent)
            {
                Model.PublishDemographicEvent("CANCEL");
            }
        }


        private void VerifyDemographics_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first so the Close below does not publish CANCEL, even when verification
            // reports an error.
            ShouldPublishEvent = false;

            var request = new VerifyDemographicsRequestData(Model.SelectedPatient.IEN);

            var response = new ServiceRequestHandler().ProcessRequest(
                        new ServiceRequest("VerifyDemographics", request));

            // After an error the dialog is shown and the method carries on: it still clears the
            // cache, publishes the update and closes.
            if (response.Status == ServiceRequestStatus.Error)
            {
                TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error,
                    "Verify Demographics Error", string.Join("\n", response.Messages),
                    Keys.MainWindow);
            }

            // ToList takes a snapshot, so entries can be removed from PatientTableCache without
            // changing the collection while it is being enumerated.
            foreach (var cache in Keys.Tables.PatientTableCache.Where(kvp => kvp.Key == Model.SelectedPatient.IEN).ToList())
            {
                Keys.Tables.PatientTableCache.Remove(cache.Key);
            }

            // Published only after this patient's cache entries are gone, so a reload that the
            // event triggers cannot read the stale entry.
            Model.PublishPatientUpdatedEvent();
            CloseThisWindow();

            // OK is published after the window has closed, and the flag cleared above keeps
            // window_Closing from also publishing CANCEL.
            if (this.Model.IsFromCheckinWindow)
            {
                Model.PublishDemographicEvent("OK");
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // When saving fails the window stays open, and its later close still publishes a
            // cancel.
            if (Model.SavePatientData())
            {
                ShouldPublishEvent = false;
                DialogResult = true;
                CloseThisWindow();

                if (this.Model.IsFromCheckinWindow)
                {
                    Model.PublishDemographicEvent("OK");
                }
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ShouldPublishEvent = false;
            DialogResult = false;
            CloseThisWindow();

            if (this.Model.IsFromCheckinWindow)
            {
                Model.PublishDemographicEvent("CANCEL");
            }
        }

        private void PhoneValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Each typed text must appear as a substring of the allowed set, so "5" or "x" passes
            // and "a" is blocked.
            e.Handled = !"0123456789 +-xX()".Contains(e.Text);
        }
        private void MobilePhoneValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Unlike the phone box, this set has no "+" or "x", so a country prefix or an
            // extension cannot be typed.
            e.Handled = !"1234567890 -()".Contains(e.Text);
        }
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Blocks any input that contains a non-digit: "7" passes, "7a" is blocked.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void CloseThisWindow()
        {
            var window = Window.GetWindow(this);
            if (window != null) window.Close();
            // Blocks the calling thread for 200 ms after the close request, before the button
            // handlers go on to publish events.
            Thread.Sleep(200);
        }

        private void HotKeyHandler(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
                var key = (e.Key == Key.System) ? e.SystemKey : e.Key;
                switch (key)
                {
                    case Key.M:
                        CmbMaritalStatus.Focus();
                        break;

                    case Key.O:
                        Keyboard.Focus(BtnOk);
                        break;

                    case Key.C:
                        Keyboard.Focus(BtnCancel);
                        break;
                }
            }
        }

        private void ListView1_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Space with no modifiers toggles the selected race, and Handled stops the list's
            // default Space handling. The cast assumes the list items are Race objects.
            if (this.ListView1.SelectedItem != null && e.Key == Key.Space && Keyboard.Modifiers == ModifierKeys.None)
            {
                Race race = (Race)this.ListView1.SelectedItem;
                race.IsSelected = !race.IsSelected;
                e.Handled = true;
            }
        }

        private void PatientInformation_OnLoaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(TxtName);
        }

        private void PermanentAddressExpander_OnGotFocus(object sender, RoutedEventArgs e)
        {
            Expander exp = (Expander)sender;
            // GotFocus bubbles up from child controls, so the expander opens only when the
            // expander itself has keyboard focus.
            if (exp.IsKeyboardFocused)
                PermanentAddressExpander.IsExpanded = true;
        }

        private void TemporaryAddressExpander_OnGotFocus(object sender, RoutedEventArgs e)
        {
            Expander exp = (Expander)sender;
            if (exp.IsKeyboardFocused)
                TemporaryAddressExpander.IsExpanded = true;
        }

        private void NextOfKinExpander_OnGotFocus(object sender, RoutedEventArgs e)
        {
            Expander exp = (Expander)sender;
            if (exp.IsKeyboardFocused)
                NextOfKinExpander.IsExpanded = true;
        }
    }
}
