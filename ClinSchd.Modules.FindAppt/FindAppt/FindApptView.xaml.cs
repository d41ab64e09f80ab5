/*
 * Code-behind for the appointment-finding user control. The constructor casts the injected model,
 * gives it a reference back to this view and makes it the DataContext, then wires the clinic combo
 * box's callbacks so typed text reaches the model. On load it forwards the host window's Closed to
 * this view's Closed event, shows the booking status view and warns when the patient's primary
 * eligibility name marks them ineligible. Changes to providers, clinic groups, special needs,
 * interval or count put "Search" back on the action button, and the numeric boxes copy their
 * parsed values into the model's AppointmentRequest. Key handlers toggle Book on the selected
 * result and route Tab, Shift+Tab and Alt hot keys among the grid, the date combo and the buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.FindAppt.FindAppt
{
    public partial class FindApptView : UserControl, IFindApptView
    {
        #region Constructor
        /// <summary>
        /// Caption written to BtnSearchOrBook each time a search input changes.
        /// </summary>
        private const string SEARCH = "Search";
        /// <summary>
        /// Holds the last answer from ConfirmUser; it is only read back as that method's return
        /// value.
        /// </summary>
        private bool _bDialogResult;
        public bool IsMrtc { get; set; }
        public DateTime? OriginalDesiredDate { get; set; }

        /// <summary>
        /// The cast throws InvalidCastException if the given model is not a
        /// FindApptPresentationModel. The DataContext is set before InitializeComponent, so the
        /// XAML bindings have it from the start.
        /// </summary>
        public FindApptView(IFindApptPresentationModel model) //pass the model here and set this.DataContext = model
        {
            Model = (FindApptPresentationModel)model;
            Model.View = this;
            InitializeComponent();

            // Losing focus closes the clinic drop-down, and search text goes to the model. The
            // Enter key callback has an empty body.
            CmbClinics.DoLostFocusProcess += CmbClinics_OnLostFocus;

            CmbClinics.DoSearchProcess += CmbClinics_DoSearchProcess;
            CmbClinics.DoEnterKeyUpProcess += CmbClinics_DoEnterKeyUpProcess;

        }


        /// <summary>
        /// The model lives only in DataContext; the getter uses "as", so it returns null if
        /// DataContext holds any other type.
        /// </summary>
        public FindApptPresentationModel Model
        {
            get { return this.DataContext as FindApptPresentationModel; }
            set { this.DataContext = value; }
        }
        public bool? DialogResult { get; set; }


        #endregion

        #region IFindApptView Members

        /// <summary>
        /// Closed event
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Display dialog
        /// </summary>
        public bool? ShowDialog()
        {
            return DialogResult;
        }

        protected void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Refresh grid on View
        /// </summary>
        public void Refresh()
        {
            // Rebind makes the grid read its items again, for example after the model changes
            // FindAppointmentResult.
            SearchResultGrid.Rebind();
        }

        /// <summary>
        /// Confirm Yes/No from User
        /// </summary>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public bool ConfirmUser(string message, string caption)
        {
            // Passes false and the Question icon through to Keys.ConfirmUser and returns its
            // answer.
            _bDialogResult = Keys.ConfirmUser(this, message, caption, false, MessageBoxImage.Question);
            return _bDialogResult;
        }

        /// <summary>
        /// Alert User
        /// </summary>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        public void AlertUser(string message, string caption)
        {
            Keys.AlertUser(this, message, caption, MessageBoxImage.Asterisk);
        }

        #endregion

        #region Handlers -- UI Event Handlers

        /// <summary>
        /// Window.GetWindow returns null when the control is not hosted in a window, and then
        /// Closed is never raised from here.
        /// </summary>
        private void FindApptView_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
            // The dialog's window raises this view's Closed, so the service's close action runs.
            var window = Window.GetWindow(this);
            if (window != null)
                window.Closed += (s, args) => Closed?.Invoke(this, args);
            Model.BookingStatusView_Show();
              AlertPrimaryDisability(); 
        }

        /// <summary>
        /// Alerts the user when the patient's Primary Eligibility Code means the patient is not eligible for care.
        /// </summary>
        private void AlertPrimaryDisability()
        {
            // A null Patient or a null disabilities result would throw NullReferenceException
            // here.
            var iENstr = Model.AppointmentRequest.Patient.IEN;
            var patientDisabilitiesModel = Model.DataAccessService.GetPatientDisabilities(iENstr);
            string primaryName = patientDisabilitiesModel.PrimaryName;
            // Only these two exact, case-sensitive names warn; any other value, null included,
            // falls to default. For example, "Ineligible" gives no warning.
            switch (primaryName)
            {
                case "HUMANITARIAN EMERGENCY":
                case "INELIGIBLE":
                    string errorMessage ="Patient's Primary Eligibility Code: " + 
                                         patientDisabilitiesModel.PrimaryName + 
                                         "\nPatient is not eligible for care except under special circumstances.";
                 
                    // Warning-severity window owned by Keys.MainWindow rather than this view; its
                    // result is not read.
                    BELBERIA.Presentation.Infrastructure.Views.TELDANOMessageWindow.DisplayDialog( 
                        BELBERIA.Presentation.Infrastructure.Resources.TELDANOMessageWindowSeverityEnum.ErrorSeverity.Warning,
                        "Not Eligible For Care",
                        errorMessage,
                        Keys.MainWindow,
                        BELBERIA.Presentation.Infrastructure.Resources.TELDANOMessageWindowDisplayEnum.TELDANOMessageType.RetryCancelMessage);
                    break;
                default:
                    break;
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing the host window raises its Closed event, which the Loaded handler forwards
            // as this view's Closed. If there is no window, the null-conditional does nothing.
            Window.GetWindow(this)?.Close();
        }

        private void Providers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check covers events that may fire while InitializeComponent runs, before
            // the named button is assigned.
            if (this.BtnSearchOrBook != null)
                this.BtnSearchOrBook.Content = SEARCH;
        }
        private void ClinicGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.BtnSearchOrBook != null)
                this.BtnSearchOrBook.Content = SEARCH;
        }

        private void IntervalText_Changed(object sender, TextChangedEventArgs e)
        {
            // Runs on every text change. When Keys.Methods.IsNumeric rejects the text, a message
            // box appears, and both the model's previous interval and the caption stay as they
            // were. Convert.ToInt32 throws for text it cannot read as an Int32, such as a value
            // over 2147483647.
            if (!Keys.Methods.IsNumeric(TxtIntervalBetweenAppointmentsInDays.Text))
            {
                MessageBox.Show("Interval between Appointments is not valid.");
                return;
            }
            if (this.BtnSearchOrBook != null)
                this.BtnSearchOrBook.Content = SEARCH;
            Model.AppointmentRequest.AppointmentIntervalInDays = Convert.ToInt32(TxtIntervalBetweenAppointmentsInDays.Text);   
        }

        private void NumAppointments_Changed(object sender, TextChangedEventArgs e)
        {
            // Same rule as the interval box: rejected text leaves the previous count in the model.
            // Typing 3 stores 3.
            if (!Keys.Methods.IsNumeric(TxtNumberOfAppointments.Text))
            {
                MessageBox.Show("Number of Appointments provided is not valid.");
                return;
            }
            if (this.BtnSearchOrBook != null)
                this.BtnSearchOrBook.Content = SEARCH;
            Model.AppointmentRequest.NumberOfAppointmentsRequired = Convert.ToInt32(TxtNumberOfAppointments.Text);
        }

        
        private void SpecialNeeds_Click(object sender, RoutedEventArgs e)
        {
            if (this.BtnSearchOrBook != null)
                this.BtnSearchOrBook.Content = SEARCH;
        }

        public bool UpdateDesiredDateComboBox(List<DateTime?> desiredDates)
        {
            return true;
        }

        private void BookCheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
        }

        private void CmbClinics_DoSearchProcess(string searchText)
        {
            
            // Hands each piece of search text from the clinic combo to the model's
            // ClinicsStringChanged.
            Model.ClinicsStringChanged(searchText);
        }


        private void CmbClinics_DoEnterKeyUpProcess(string searchText)
        {
        }

        /// <summary>
        /// This is used when the user clicks on another spot within the UI.  Note: the user could click on any place within
        /// the application to cause this event to be called.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbClinics_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Closes the drop-down whenever the combo loses focus, wherever the click landed.
            SetCmbClinicsComboBoxOpen(false);          
        }

        /// <summary>
        /// Public, so code holding this view can open or close the clinic list.
        /// </summary>
        public void SetCmbClinicsComboBoxOpen(bool openDropDown)
        {
            CmbClinics.IsDropDownOpen = openDropDown;
        }


        private void SearchResultGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space or Enter with no modifiers flips Book on the entry equal (==) to SelectedItem.
            // For example, false becomes true, and a second press makes it false again. The key is
            // not marked handled.
            if (Keyboard.Modifiers == ModifierKeys.None && (e.Key == Key.Space || e.Key == Key.Return))
            {
                if (SearchResultGrid.HasItems)
                {
                    foreach (FindAppointmentResult item in Model.FindAppointmentResult)
                    {
                        if (item == SearchResultGrid.SelectedItem)
                        {
                            item.Book = !item.Book;
                        }
                    }
                }
            }

            // Tab skips the grid's own cell navigation and jumps to BtnSearchOrBook; Shift+Tab
            // goes back to CmbDesiredDates.
            if (Keyboard.Modifiers == ModifierKeys.None && e.Key == Key.Tab)
            {
                e.Handled = true;
                Keyboard.Focus(this.BtnSearchOrBook);
            }

            if (Keyboard.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab)
            {
                e.Handled = true;
                Keyboard.Focus(this.CmbDesiredDates);
            }
        }

        /// <summary>
        /// Selects the first row, scrolls it into view and focuses the grid. With no rows it does
        /// nothing, and since the key was already handled, focus stays put. It lets the grid be
        /// entered from both the date combo and the buttons.
        /// </summary>
        private void FocusFirstRowInResults()
        {
            if (SearchResultGrid.HasItems)
            {
                SearchResultGrid.SelectedItem = SearchResultGrid.Items[0];
                SearchResultGrid.ScrollIntoView(SearchResultGrid.SelectedItem);
                SearchResultGrid.Focus();
            }
        }

        private void HotKeyHandler(Key k)
        {
            // Only Alt combinations act. B, C and N move focus to Book, Close and Next without
            // clicking them.
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                switch (k)
                {
                    case Key.B:
                        Keyboard.Focus(this.BtnBook);
                        break;
                    case Key.C:
                        Keyboard.Focus(this.BtnClose);
                        break;
                    case Key.N:
                        Keyboard.Focus(this.BtnNext);
                        break;
                }
            }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so the
            // key is unwrapped here before the switch.
            Key k = (e.Key == Key.System ? e.SystemKey : e.Key);
            HotKeyHandler(k);
        }

        private void BtnBookOrNext_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shift+Tab from Book or Next returns to the first result row instead of the previous
            // control.
            if (Keyboard.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab)
            {
                e.Handled = true;
                FocusFirstRowInResults();
            }
        }

        private void CmbDesiredDates_PreviewKeyDown(object sender, KeyEventArgs e)
        {                       
            if (Keyboard.Modifiers == ModifierKeys.None && e.Key == Key.Tab)
            {
                e.Handled = true;
                FocusFirstRowInResults();
            }    
        }

        #endregion

        private void SpecialInstructions_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Runs SpecialInstructionsCommand with an empty parameter, and only when CanExecute
            // allows it.
            if (Model.SpecialInstructionsCommand.CanExecute(string.Empty))
                Model.SpecialInstructionsCommand.Execute(string.Empty);
        }
    }
}
