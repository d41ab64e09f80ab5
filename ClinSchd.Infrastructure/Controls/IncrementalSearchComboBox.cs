using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClinSchd.Infrastructure.Controls
{
    /// <summary>
    /// An editable combo box that asks its owner to search as the user types: each typed key
    /// raises DoSearchProcess with the text, Enter raises DoEnterKeyUpProcess, and losing focus or
    /// changing the selection raise their own events. EmptyText is shown while nothing is typed.
    /// </summary>
    public class IncrementalSearchComboBox : ComboBox
    {
        public delegate void SearchTextHandler(string searchText);

        public event SearchTextHandler DoSearchProcess;
        public event SearchTextHandler DoEnterKeyUpProcess;
        public event RoutedEventHandler DoLostFocusProcess;
        public event RoutedEventHandler DoSelectionChangedProcess;

        /// <summary>
        /// A change of EmptyText reruns ShowEmptyText, so a new placeholder shows at once on an
        /// empty, unfocused box.
        /// </summary>
        public static readonly DependencyProperty EmptyTextProperty =
            DependencyProperty.Register("EmptyText", typeof(string), typeof(IncrementalSearchComboBox),
                new PropertyMetadata(string.Empty, (d, e) => ((IncrementalSearchComboBox)d).ShowEmptyText()));

        public IncrementalSearchComboBox()
        {
            IsEditable = true;
            // Built-in text search stays off, so typing never selects an item by itself and the
            // owner's search decides the list.
            IsTextSearchEnabled = false;
            StaysOpenOnEdit = true;
            // The third argument also delivers key-ups that another handler marked handled, so
            // those still start a search.
            AddHandler(KeyUpEvent, new KeyEventHandler(OnSearchKeyUp), true);
        }

        public string EmptyText
        {
            get { return (string)GetValue(EmptyTextProperty); }
            set { SetValue(EmptyTextProperty, value); }
        }

        private void OnSearchKeyUp(object sender, KeyEventArgs e)
        {
            // Enter only raises DoEnterKeyUpProcess; other keys search only when
            // ComboBoxStartDataLookupKey accepts them.
            if (e.Key == Key.Enter)
                DoEnterKeyUpProcess?.Invoke(Text);
            else if (Keys.Methods.ComboBoxStartDataLookupKey(e.Key))
                DoSearchProcess?.Invoke(Text);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            DoSelectionChangedProcess?.Invoke(this, e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Handlers run before the placeholder returns, so they see the typed text rather than
            // EmptyText.
            DoLostFocusProcess?.Invoke(this, e);
            ShowEmptyText();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (SelectedItem == null && Text == EmptyText)
                Text = string.Empty;
        }

        private void ShowEmptyText()
        {
            // Focus anywhere inside the box keeps the placeholder off.
            if (SelectedItem == null && string.IsNullOrEmpty(Text) && !IsKeyboardFocusWithin)
                Text = EmptyText;
        }
    }
}
