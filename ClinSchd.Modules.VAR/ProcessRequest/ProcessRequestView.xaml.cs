/*
 * WPF dialog window behind the process request view model. Typing in the resource combo box stores
 * the text and restarts a timer. When the timer elapses, the search is sent back to the UI thread
 * and passed to the model. Scrolling near the bottom of the drop-down asks the model for the next
 * page. Alt+S and Alt+C move focus to Submit and Cancel.
 */
using System;
using System.Windows;
using Telerik.Windows.Controls;
using ClinSchd.Infrastructure;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telerik.Windows.Data;

namespace ClinSchd.Modules.VAR.ProcessRequest
{
    public partial class ProcessRequestView : Window, IProcessRequestView
    {
        #region Members

        /// <summary>
        /// A System.Timers timer raises Elapsed off the UI thread, so its handler goes through the
        /// Dispatcher.
        /// </summary>
        private Timer _resourceSearchTimer;

        /// <summary>
        /// Holds the answer from the last ConfirmUser call.
        /// </summary>
        bool bDialogResult = false;
        #endregion

        #region Constructor

        public ProcessRequestView()
        {
            InitializeComponent();

            _resourceSearchTimer = new Timer(Infrastructure.Keys.SearchTimerInterval);
            _resourceSearchTimer.Elapsed += resourceSearchTimer_Elapsed;
        }
        #endregion

        public IProcessRequestPresentationModel Model
        {
            // Null if the DataContext holds another type.
            get => DataContext as IProcessRequestPresentationModel;
            set => DataContext = value;
        }

        public bool ConfirmUser(string message, string caption)
        {
            bDialogResult = Infrastructure.Keys.ConfirmUser(this, message, caption, false, MessageBoxImage.Question);
            return bDialogResult;
        }

        public void AlertUser(string message, string caption)
        {
            Infrastructure.Keys.AlertUser(this, message, caption, MessageBoxImage.Asterisk);
        }

        private void HotKeyHandler(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                // Alt combinations arrive as Key.System, with the pressed key in SystemKey.
                var systemKey = e.Key == Key.System ? e.SystemKey : e.Key;
                switch (systemKey)
                {
                    case Key.S:
                        Keyboard.Focus(SubmitButton);
                        break;
                    case Key.C:
                        Keyboard.Focus(CancelButton);
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Written by TextChanged and read by the timer callback when the search runs.
        /// </summary>
        public string _resourceSearchString { get; set; }

        private void resourceSearchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so one pause produces one search rather than repeating each interval.
            _resourceSearchTimer.Stop();
            Dispatcher.BeginInvoke(new Action(() => Model.ResourceSearchStringChanged(_resourceSearchString)));
        }

        #region ComboBox Search

        /// <summary>
        /// Every key-up cancels a pending search; only keys accepted by ComboBoxStartDataLookupKey
        /// start the countdown again.
        /// </summary>
        private void ResourceComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            _resourceSearchTimer.Stop();
            if (Infrastructure.Keys.Methods.ComboBoxStartDataLookupKey(e.Key))
                _resourceSearchTimer.Start();
        }

        private void ResourceComboBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            ResourceComboBox.Text = string.Empty;
        }

        private void ResourceComboBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void ResourceComboBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var _comboBox = (ComboBox) sender;
            _resourceSearchString = _comboBox.Text;
        }

        private void ResourceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// After opening or closing, the caret moves to the end of the editable text with nothing
        /// selected, so further typing appends. This needs the template part PART_EditableTextBox
        /// to exist.
        /// </summary>
        public void SetResourceComboBoxOpen(bool openDropDown)
        {
            ResourceComboBox.IsDropDownOpen = openDropDown;

            var tb = (TextBox) ResourceComboBox.Template.FindName("PART_EditableTextBox", ResourceComboBox);
            tb.SelectionStart = tb.Text.Length == 0 ? 0 : tb.Text.Length;
            tb.SelectionLength = 0;
        }

        private void ResourceComboBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Asks for more only when scrolled past the top and within
            // ClinicResourceSearchGetNextWithin of the bottom, with the call deferred through the
            // Dispatcher.
            if (e.OriginalSource is ScrollViewer scrollViewer && (scrollViewer.VerticalOffset > 0 && scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight - Infrastructure.Keys.ClinicResourceSearchGetNextWithin))
                Dispatcher.BeginInvoke(new Action(() => Model.ResourceScrollChanged(scrollViewer)));
        }

        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets the window's rendering mode, then moves focus to the next focusable control.
            Keys.SetRenderingMode(this);
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }

}
