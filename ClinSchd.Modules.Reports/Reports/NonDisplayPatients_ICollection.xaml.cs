/*
 * Code-behind for a report view that lets the user find patients, pick a patient or clinic, and
 * load the matching non-display requests through its view model, which is also the data context.
 * Text typed into the patient combo box is stored in PatientSearchString and debounced by a timer:
 * each key up restarts it, and when it elapses the string goes to ViewModel.SearchStringChanged. A
 * separate text box searches on a button click or on Return or Tab. The View button passes the
 * selected patient and clinic values, empty when unselected, to LoadNonDisplayPatientRequests.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using RadComboBox = Telerik.Windows.Controls.RadComboBox;

namespace ClinSchd.Modules.Reports.Reports
{
    /// <summary>
    /// Interaction logic for NonDisplayPatients.xaml
    /// </summary>
    public partial class NonDisplayPatients
    {
        public NonPatientsDisplayViewModel ViewModel { get; }

        public String PatientSearchString { get; set; }
        private readonly System.Timers.Timer _patientSearchTimer;

        public NonDisplayPatients(IDataAccessService dataAccessService)
        {
            InitializeComponent();
            // Starts with an empty request list so the bound grid has a list before the first View
            // click.
            ViewModel = new NonPatientsDisplayViewModel(dataAccessService)
            {
                NonDisplayPatientRequests = new List<NonDisplayPatientRequest>()
            };
            this.DataContext = ViewModel;
            // Created stopped; only RadComboBox_KeyUp starts it. Without a SynchronizingObject,
            // Elapsed is raised on a thread-pool thread.
            _patientSearchTimer = new System.Timers.Timer(Keys.SearchTimerInterval);
            _patientSearchTimer.Elapsed += patientSearchTimer_Elapsed;

        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            // GetWindow returns null when the control is not hosted in a window, so Close is then
            // skipped.
            var window = Window.GetWindow(this);
            window?.Close();
        }
        //-------------------------for PatientSearchString--------------------------------------
        private void patientSearchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            TimerFired();
        }
        private void TimerFired()
        {
            // Stopping first makes each pause in typing produce a single search rather than one
            // per interval.
            _patientSearchTimer.Stop();
            ViewModel.SearchStringChanged(PatientSearchString);
        }
        private void RadComboBox_KeyUp(object sender, KeyEventArgs e)
        {

            // Every key up resets the countdown, and it restarts only for keys that
            // ComboBoxStartDataLookupKey accepts, so the search runs once the interval passes
            // without another such key.
            _patientSearchTimer.Stop();
            if (Keys.Methods.ComboBoxStartDataLookupKey(e.Key))
                _patientSearchTimer.Start();
        }
        private void PatientSelection_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text equal to the full type name is cleared instead of being taken as search text.
            if (((RadComboBox)sender).Text == "ClinSchd.Infrastructure.Models.Patient")
            {
                ((RadComboBox)sender).Text = "";
            }
            else
            {
                if (PatientSearchString == "ClinSchd.Infrastructure.Models.Patient") PatientSearchString = "";
                PatientSearchString = ((RadComboBox)sender).Text;
                if (!((RadComboBox)sender).IsDropDownOpen)
                {
                    ((RadComboBox)sender).IsDropDownOpen = true;
                }
            }
        }

        private void View_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            var patientValue = "";
            var cliniccValue = "";
            // With nothing selected, the wait cursor is reset before the message box so it does
            // not stay busy.
            if (PatientSearchResults.SelectedValue == null && CmbClinicComboBox.SelectedValue == null)
            {
                Mouse.OverrideCursor = null;
                MessageBox.Show("Please select a patient or clinic.");
            }
            else
            {
                // An unselected box sends an empty string.
                if (PatientSearchResults.SelectedValue != null)
                    patientValue = PatientSearchResults.SelectedValue.ToString();
                if (CmbClinicComboBox.SelectedValue != null)
                    cliniccValue = CmbClinicComboBox.SelectedValue.ToString();
                ViewModel.LoadNonDisplayPatientRequests(patientValue, cliniccValue);
                Mouse.OverrideCursor = null;
            }

        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Clinics_Changed(object sender, SelectionChangedEventArgs e)
        {

        }

        private void FindPatient_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.PatientList != null)
                ViewModel.PatientList.Clear();
            ViewModel.PatientList = ViewModel.DataAccessService.GetPatients(PatientSearchText.Text, Keys.MaxPatientsToReturn);
        }

        private void GetMatchingPatients()
        {
            if (ViewModel.PatientList != null)
                ViewModel.PatientList.Clear();
            // A blank-named patient is appended after the fetched results.
            var tempPatient = new Patient(ViewModel.DataAccessService) { Name = "" };
            ViewModel.PatientList = ViewModel.DataAccessService.GetPatients(PatientSearchText.Text, Keys.MaxPatientsToReturn);

            ViewModel.PatientList.Add(tempPatient);

        }


        private void PatientSearchKey_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                // Needs at least four characters: "SMIT" searches, "SMI" does not. The key is
                // marked handled either way, so Tab does not move focus.
                if (PatientSearchText.Text.Length > 3)
                    GetMatchingPatients();
                e.Handled = true;
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
        }
    }
}
