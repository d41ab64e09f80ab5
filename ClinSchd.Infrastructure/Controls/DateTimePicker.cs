using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace ClinSchd.Infrastructure.Controls
{
    /// <summary>
    /// A date picker with a time box beside it. SelectedDate holds the date with the time typed
    /// in the box (binds two-way by default); SelectedDateChanged is raised when it changes.
    /// </summary>
    public class DateTimePicker : UserControl
    {
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(DateTimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedDateChanged));

        public static readonly RoutedEvent SelectedDateChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedDateChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<DateTime?>), typeof(DateTimePicker));

        private static readonly string[] TimeFormats = { "HHmm", "Hmm", "HH:mm", "H:mm", "h:mmt", "h:mm t", "htt", "ht", "h tt", "hmmtt", "hmmt", "h:mmtt", "h:mm tt", "HH" };

        private readonly DatePicker _datePicker = new DatePicker();
        private readonly TextBox _timeBox = new TextBox { Width = 55, Margin = new Thickness(2, 0, 0, 0) };
        private bool _updating;

        public DateTimePicker()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(_timeBox, Dock.Right);
            panel.Children.Add(_timeBox);
            panel.Children.Add(_datePicker);
            Content = panel;

            _datePicker.SelectedDateChanged += (s, e) => SetFromParts();
            _timeBox.LostFocus += (s, e) => SetFromParts();
        }

        public event RoutedPropertyChangedEventHandler<DateTime?> SelectedDateChanged
        {
            add { AddHandler(SelectedDateChangedEvent, value); }
            remove { RemoveHandler(SelectedDateChangedEvent, value); }
        }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        /// <summary>The date with the time of day from the time box.</summary>
        public DateTime? SelectedDateTime
        {
            get { return SelectedDate; }
        }

        public bool IsDateDropDownOpen
        {
            get { return _datePicker.IsDropDownOpen; }
            set { _datePicker.IsDropDownOpen = value; }
        }

        /// <summary>
        /// Reads a typed time ("930", "14:30", "2p", "2:15 PM") onto the picker's date (today when
        /// it has none); text that is no time leaves the parse unsuccessful.
        /// </summary>
        public static void ParseTimeString(RadDateTimePicker picker, ParseDateTimeEventArgs args)
        {
            TimeSpan time;
            args.IsParsingSuccessful = TryParseTime(args.TextToParse, out time);
            if (args.IsParsingSuccessful)
                args.Result = (picker.SelectedValue ?? DateTime.Today).Date + time;
        }

        /// <summary>Closes the time drop-down when the focus leaves the picker.</summary>
        public static void TimePicker_PreviewLostKeyboardFocus(RadDateTimePicker picker, KeyboardFocusChangedEventArgs e)
        {
            if (picker != null && !picker.IsKeyboardFocusWithin)
                picker.IsDropDownOpen = false;
        }

        private static bool TryParseTime(string text, out TimeSpan time)
        {
            DateTime parsed = DateTime.MinValue;
            bool ok = !string.IsNullOrWhiteSpace(text) && DateTime.TryParseExact(text.Trim().ToUpper(), TimeFormats,
                CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed);
            time = ok ? parsed.TimeOfDay : TimeSpan.Zero;
            return ok;
        }

        private void SetFromParts()
        {
            if (_updating) return;
            TimeSpan time;
            TryParseTime(_timeBox.Text, out time);
            SelectedDate = _datePicker.SelectedDate.HasValue ? _datePicker.SelectedDate.Value.Date + time : (DateTime?)null;
        }

        private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (DateTimePicker)d;
            var value = (DateTime?)e.NewValue;
            picker._updating = true;
            picker._datePicker.SelectedDate = value;
            picker._timeBox.Text = value.HasValue && value.Value.TimeOfDay != TimeSpan.Zero ? value.Value.ToString("HH:mm") : string.Empty;
            picker._updating = false;
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<DateTime?>((DateTime?)e.OldValue, value, SelectedDateChangedEvent));
        }
    }
}
