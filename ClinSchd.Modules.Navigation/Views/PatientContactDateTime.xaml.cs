/*
 * Dialog content for picking the time of a patient contact. It owns a PatientContactViewModel as
 * its DataContext and records the outcome in DialogResult before it closes its host window.
 * Callers read DialogResult and viewModel after the window has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ClinSchd.Infrastructure;
using ClinSchd.Modules.Navigation.ViewModels;

namespace ClinSchd.Modules.Navigation.Views
{
    /// <summary>
    /// Interaction logic for PatientContactDateTime.xaml
    /// </summary>
    public partial class PatientContactDateTime : UserControl
    {
        public bool DialogResult { get; set; }

        public PatientContactViewModel viewModel { get; set; }

        public PatientContactDateTime()
        {
            InitializeComponent();
            viewModel = new PatientContactViewModel();
            this.DataContext = viewModel;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // If no date and time is picked, OK does nothing: the dialog stays open and
            // DialogResult keeps its current value.
            DateTime? dateTime = PatContactDateTimePicker.SelectedDateTime;
            if (!dateTime.HasValue)
                return;
            viewModel.ContactDateTime = dateTime.Value;
            DialogResult = true;
            // GetWindow returns null when the control is not hosted in a window, and closing is
            // skipped in that case.
            Window window = Window.GetWindow(this);
            if (window != null)
                window.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Window window = Window.GetWindow(this);
            if (window != null)
                window.Close();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
        }
    }
}
