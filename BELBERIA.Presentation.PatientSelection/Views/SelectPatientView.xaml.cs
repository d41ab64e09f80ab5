using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using BELBERIA.Domain.Entities.Patient;
using BELBERIA.Presentation.Infrastructure.Resources;
using BELBERIA.Presentation.Infrastructure.Views;
using BELBERIA.Presentation.PatientSelection.ViewModels;

namespace BELBERIA.Presentation.PatientSelection.Views
{
    /// <summary>
    /// Interaction logic for SelectPatientView.xaml
    /// </summary>
    public partial class SelectPatientView
    {
        /// <summary>
        /// Characters that are not allowed in a name: anything but letters, digits, space, comma
        /// and apostrophe. A match means the text holds a disallowed character.
        /// </summary>
        private const string NamePattern = "[^a-zA-Z0-9 ,']";
            public SelectPatientView(Action<VistaPatientSelection> selectItemCallback, Window owner)
        {
            InitializeComponent();
            DataContext = new SelectPatientViewModel(this, selectItemCallback);
            Owner = owner;

            // When user pastes into the search text box, remove any disallowed characters before passing on to handler
            DataObject.AddPastingHandler(PatientSearchText, OnPaste);
        }

        // Put focus on the text box once the window has been fully drawn
        private void SelectPatientView_Loaded(object sender, RoutedEventArgs e)
        {
            PatientSearchText.Focus();
        }

        // select the patient if there is  single click on the patient selection box
        private void ListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((SelectPatientViewModel)DataContext).SelectItemMethod(this);
        }

        // prevent non-name characters from being typed into the patient selection text box
        private void PatientSearchText_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Handled stops the typed text from reaching the box, so any input holding a
            // disallowed character is dropped whole.
            e.Handled = !IsTextAllowed(e.Text);
        }

        // match against the name pattern defined at the top of the file
        private static bool IsTextAllowed(string text)
        {
            try
            {
                var regex = new Regex(NamePattern);
                return !regex.IsMatch(text);
            }
            catch
            {
                // If the check throws, the input is let through rather than blocked.
                return true;
            } 
        }

        // handle Pasted text - remove any NamePattern disallowed characters
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                var regex = new Regex(NamePattern);
                var pastedText = (string)e.DataObject.GetData(typeof(string));
                // A null or whitespace-only paste is passed on unchanged.
                if (!string.IsNullOrWhiteSpace(pastedText))
                {
                    var dataObject = new DataObject();
                    // Strips disallowed characters and upper-cases the rest, e.g. "o'Brien-Smith"
                    // becomes "O'BRIENSMITH".
                    dataObject.SetData(DataFormats.Text, regex.Replace(pastedText, "").ToUpper());
                    e.DataObject = dataObject;
                }
            }
            catch (Exception ex)
            {
                // On failure the paste becomes empty text, so nothing unfiltered reaches the box.
                var dataObject = new DataObject();
                dataObject.SetData(DataFormats.Text, "");
                e.DataObject = dataObject;

                // The dialog is queued on the dispatcher so it opens after the paste handler has
                // returned.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    TELDANOMessageWindow.DisplayDialog(TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error,
                        "Error Parsing Pasted Text",
                        "There was a problem parsing the pasted text in the patient search field. Try typing in the patients name if the problem persists\n" +
                        "Error Text: " + ex.Message, Owner)));
            }
        }
    }
}
