// Stand-in for Telerik's RadDateTimePicker, RadTimePicker, RadDatePicker and ParseDateTimeEventArgs.
// The project's own code, written from the callers: a picker is a text box whose SelectedValue
// (DateTime?, two-way by default) is shown as text; text typed by the user is parsed when Enter is
// pressed or focus leaves, and the ParseDateTimeValue event lets the caller parse it its own way;
// IsDropDownOpen opens a drop-down (a calendar and/or a list of times, F4 or Alt+Down toggles it)
// from which a value can be picked. RadTimePicker works on the time of day (keeping the date),
// RadDatePicker on the date.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Calendar = System.Windows.Controls.Calendar;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Arguments of ParseDateTimeValue: the text to parse and the result of the picker's own parse;
    /// a handler may replace Result and IsParsingSuccessful.
    /// </summary>
    public class ParseDateTimeEventArgs : EventArgs
    {
        public ParseDateTimeEventArgs(string textToParse, DateTime? result, bool isParsingSuccessful)
        {
            TextToParse = textToParse;
            Result = result;
            IsParsingSuccessful = isParsingSuccessful;
        }

        public string TextToParse { get; }

        public DateTime? Result { get; set; }

        public bool IsParsingSuccessful { get; set; }
    }

    /// <summary>A date-and-time picker (see the file header).</summary>
    public class RadDateTimePicker : TextBox
    {
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(DateTime?), typeof(RadDateTimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedValueChanged));

        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(RadDateTimePicker),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsDropDownOpenChanged));

        private readonly Popup _dropDown;
        private Calendar _calendar;
        private ListBox _times;
        private bool _updating;

        public RadDateTimePicker()
        {
            _dropDown = new Popup { PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };
            _dropDown.Closed += (s, e) => IsDropDownOpen = false;
        }

        /// <summary>Raised when typed text is parsed, after the picker's own attempt.</summary>
        public event EventHandler<ParseDateTimeEventArgs> ParseDateTimeValue;

        public DateTime? SelectedValue
        {
            get => (DateTime?)GetValue(SelectedValueProperty);
            set => SetValue(SelectedValueProperty, value);
        }

        public bool IsDropDownOpen
        {
            get => (bool)GetValue(IsDropDownOpenProperty);
            set => SetValue(IsDropDownOpenProperty, value);
        }

        internal virtual bool ShowsDate => true;

        internal virtual bool ShowsTime => true;

        private string Format => ShowsDate && ShowsTime ? "g" : ShowsDate ? "d" : "t";

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            if (e.Key == Key.Enter)
            {
                CommitText();
                e.Handled = true;
            }
            else if (e.Key == Key.F4 || (e.Key == Key.System && e.SystemKey == Key.Down))
            {
                IsDropDownOpen = !IsDropDownOpen;
                e.Handled = true;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (!IsKeyboardFocusWithin)
                CommitText();
        }

        /// <summary>Parses Text (through ParseDateTimeValue) into SelectedValue; bad text is replaced by the current value.</summary>
        private void CommitText()
        {
            string text = Text ?? string.Empty;
            DateTime? result = null;
            bool ok = true;
            if (text.Trim().Length > 0)
            {
                ok = DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime parsed);
                result = ok ? Merge(parsed) : (DateTime?)null;
            }

            var args = new ParseDateTimeEventArgs(text, result, ok);
            ParseDateTimeValue?.Invoke(this, args);
            if (args.IsParsingSuccessful)
                SelectedValue = args.Result;
            ShowValue();
        }

        /// <summary>Keeps the part of the current value that this picker does not edit.</summary>
        private DateTime Merge(DateTime picked)
        {
            DateTime current = SelectedValue ?? DateTime.Today;
            if (!ShowsTime)
                return picked.Date + current.TimeOfDay;
            if (!ShowsDate)
                return current.Date + picked.TimeOfDay;
            return picked;
        }

        private void ShowValue()
        {
            _updating = true;
            Text = SelectedValue.HasValue ? SelectedValue.Value.ToString(Format, CultureInfo.CurrentCulture) : string.Empty;
            _updating = false;
        }

        private static void OnSelectedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (RadDateTimePicker)d;
            if (!picker._updating)
                picker.ShowValue();
        }

        private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (RadDateTimePicker)d;
            if ((bool)e.NewValue)
                picker.OpenDropDown();
            else
                picker._dropDown.IsOpen = false;
        }

        private void OpenDropDown()
        {
            if (_dropDown.Child == null)
                _dropDown.Child = BuildDropDown();

            _updating = true;
            if (_calendar != null)
            {
                _calendar.SelectedDate = SelectedValue?.Date;
                _calendar.DisplayDate = SelectedValue ?? DateTime.Today;
            }
            if (_times != null)
                _times.SelectedItem = SelectedValue.HasValue ? FindTime(SelectedValue.Value.TimeOfDay) : null;
            _updating = false;

            _dropDown.IsOpen = true;
        }

        private UIElement BuildDropDown()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal, Background = SystemColors.WindowBrush };
            if (ShowsDate)
            {
                _calendar = new Calendar();
                _calendar.SelectedDatesChanged += (s, e) =>
                {
                    if (_updating || !_calendar.SelectedDate.HasValue)
                        return;
                    SelectedValue = Merge(_calendar.SelectedDate.Value);
                    if (!ShowsTime)
                        IsDropDownOpen = false;
                };
                panel.Children.Add(_calendar);
            }
            if (ShowsTime)
            {
                var times = new List<TimeOfDay>();
                for (int minutes = 0; minutes < 24 * 60; minutes += 30)
                    times.Add(new TimeOfDay(TimeSpan.FromMinutes(minutes)));
                _times = new ListBox { ItemsSource = times, MaxHeight = 200 };
                _times.SelectionChanged += (s, e) =>
                {
                    if (_updating || !(_times.SelectedItem is TimeOfDay time))
                        return;
                    SelectedValue = (SelectedValue ?? DateTime.Today).Date + time.Value;
                    IsDropDownOpen = false;
                };
                panel.Children.Add(_times);
            }
            return new Border { BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1), Child = panel };
        }

        private object FindTime(TimeSpan value)
        {
            foreach (TimeOfDay time in _times.Items)
                if (time.Value == value)
                    return time;
            return null;
        }

        /// <summary>An entry of the time list, shown in the current culture's short time format.</summary>
        private sealed class TimeOfDay
        {
            public TimeOfDay(TimeSpan value)
            {
                Value = value;
            }

            public TimeSpan Value { get; }

            public override string ToString() => DateTime.Today.Add(Value).ToString("t", CultureInfo.CurrentCulture);
        }
    }

    /// <summary>A picker for the time of day; the date part of SelectedValue is kept.</summary>
    public class RadTimePicker : RadDateTimePicker
    {
        internal override bool ShowsDate => false;
    }
}

namespace Telerik.Windows.Controls.Input
{
    /// <summary>A picker for the date; the time part of SelectedValue is kept.</summary>
    public class RadDatePicker : RadDateTimePicker
    {
        internal override bool ShowsTime => false;
    }
}
