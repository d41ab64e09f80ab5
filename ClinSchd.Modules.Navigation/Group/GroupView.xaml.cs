/*
 * Code-behind for a docked pane with a calendar and three outlook-bar sections: a clinic search
 * combo, a provider combo and a resource-group combo. Typing in the provider and group combos is
 * debounced. Each key-up stops a timer and restarts it, and when the timer fires, the text that
 * TextChanged last stored goes to the presentation model on the UI thread. A selection or an Enter
 * key sends the chosen item to a model command that displays its schedule. The model calls back
 * through the IGroupView methods to set selection, text, drop-down state and focus. Model is the
 * DataContext, so it must be set before any handler that calls Model runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Commands;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeView;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Globalization;
using ClinSchd.Infrastructure.Controls;
using Telerik.Windows.Data;

using Timer = System.Timers.Timer;

namespace ClinSchd.Modules.Navigation.Group
{
    /// <summary>
    /// The Clinic view.
    /// </summary>
    public partial class GroupView : RadPane, IGroupView
    {
        #region Fields

        /// <summary>
        /// Debounce timer for provider lookups. It is started by a lookup key-up and stopped by
        /// every key-up and by its own Elapsed handler.
        /// </summary>
        private readonly Timer _providerSearchTimer;
        /// <summary>
        /// Debounce timer for resource-group lookups. It works the same way as the provider timer.
        /// </summary>
        private readonly Timer _resourceGroupSearchTimer;

        #endregion

        #region Clinic Code

        /// <summary>
        /// Clears the clinic selection and shows the placeholder text. The other two combos are
        /// cleared only for clear or refresh commands.
        /// </summary>
        public void UnselectClinic(string command)
        {
            clinicsComboBox.SelectedItem = null;
            UpdateSelectedResource(null);

            // This is a substring test, so any part of the literal matches, for example "CLEAR" or
            // "REFRESH" as well as "CLEAR-REFRESH". Other commands clear only the clinic combo.
            if ("CLEAR-REFRESH".Contains(command))
            {
                ProviderComboBox.SelectedItem = null;
                ProviderComboBox.Text = String.Empty;

                ResourceGroupComboBox.SelectedItem = null;
                ResourceGroupComboBox.Text = String.Empty;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupView"/> class.
        /// </summary>
        public GroupView()
        {
            TraceLog.LogInfo("GroupView", "Construct", "Loading Group View");

            InitializeComponent();

            // The clinic combo raises its own search event, so it needs no timer here. Only the
            // provider and group combos use the timers created below.
            clinicsComboBox.DoSearchProcess += clinicsComboBox_DoSearchProcess;
            clinicsComboBox.DoEnterKeyUpProcess += clinicsComboBox_DoEnterKeyUpProcess;
            // Registered with handledEventsToo set to true, so Tab still reaches
            // radComboBox_KeyDown after the combo box has handled the key itself.
            clinicsComboBox.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(radComboBox_KeyDown), true);


            ProviderComboBox.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(radComboBox_KeyDown), true);
            ResourceGroupComboBox.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(radComboBox_KeyDown), true);


            // Both timers wait Keys.SearchTimerInterval. With the default AutoReset they would
            // fire repeatedly, so each Elapsed handler stops its timer first.
            _providerSearchTimer = new Timer(Keys.SearchTimerInterval);
            _providerSearchTimer.Elapsed += providerSearchTimer_Elapsed;

            _resourceGroupSearchTimer = new Timer(Keys.SearchTimerInterval);
            _resourceGroupSearchTimer.Elapsed += resourceGroupSearchTimer_Elapsed;
        }

        /// <summary>
        /// Makes Tab cycle through the outlook-bar sections and move focus into that section's
        /// combo. The order is clinic (0), then provider (1), then resource group (2), then back to
        /// clinic.
        /// </summary>
        private void radComboBox_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Tab)
            {
                switch (RadOutlookBar1.SelectedIndex)
                {
                    case 0:
                        RadOutlookBar1.SelectedIndex = 1;
                        SetFocus(ProviderComboBox);
                        break;
                    case 1:
                        RadOutlookBar1.SelectedIndex = 2;
                        SetFocus(ResourceGroupComboBox);
                        break;
                    case 2:
                        RadOutlookBar1.SelectedIndex = 0;
                        SetFocus(clinicsComboBox);
                        break;
                }
                // Marking the event handled stops WPF's normal Tab navigation from moving focus a
                // second time.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focus is queued at Render priority, so it runs after the newly selected outlook section
        /// has been laid out and the combo can take focus. The argument is dynamic, so Dispatcher
        /// and Focus are resolved at run time.
        /// </summary>
        private void SetFocus(dynamic ctrl)
        {
            ctrl.Dispatcher.BeginInvoke(new Action(() => ctrl.Focus()), System.Windows.Threading.DispatcherPriority.Render);
        }

        #endregion

        #region Drag Drop Management

        /// <summary>
        /// While a grid row is being dragged, this shows a cue built from the grid's
        /// DraggedItemTemplate over the payload that OnGridViewDragQuery set. Completion is only
        /// marked handled.
        /// </summary>
        private void OnGridViewDragInfo(object sender, DragDropEventArgs e)
        {
            if (e.Options.Source is GridViewRow)
            {
                if (e.Options.Status == DragStatus.DragInProgress)
                {
                    RadGridView gridView = sender as RadGridView;

                    if (gridView != null)
                    {
                        e.Options.DragCue = new TreeViewDragCue
                                                {
                                                    ItemTemplate = gridView.Resources["DraggedItemTemplate"] as DataTemplate,
                                                    ItemsSource = e.Options.Payload as System.Collections.IEnumerable
                                                };
                    }

                    e.Handled = true;
                }
                else if (e.Options.Status == DragStatus.DragComplete)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// A drag from a grid row is allowed only when the grid has at least one selected row, and
        /// all selected items become the payload. If the sender is not a RadGridView, the drag is
        /// allowed and the query is marked handled.
        /// </summary>
        private void OnGridViewDragQuery(object sender, DragDropQueryEventArgs e)
        {
            if (e.Options.Source is GridViewRow)
            {
                RadGridView gridView = sender as RadGridView;

                if (gridView != null)
                {
                    e.QueryResult = gridView.SelectedItems.Count > 0;
                    e.Options.Payload = gridView.SelectedItems;
                }
                else
                {
                    e.QueryResult = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Accepts every drop query without checking the source or the payload.
        /// </summary>
        private void OnDropQuery(object sender, DragDropQueryEventArgs e)
        {
            e.QueryResult = true;
            e.Handled = true;
        }

        private void OnGridViewDropInfo(object sender, DragDropEventArgs e)
        {
        }

        #endregion

        #region IGroupView
        /// <summary>
        /// When updateSelectedItem is true, the combo's SelectedItem is set, even to null.
        /// Otherwise only the displayed text and placeholder change, and the selection is left
        /// alone. In both cases the drop-down closes and the clinic section becomes active.
        /// </summary>
        public void UpdateSelectedResource(SchdResource resource, bool updateSelectedItem = false)
        {
            if (updateSelectedItem)
            {
                clinicsComboBox.SelectedItem = resource;
            }
            else
            {
                if (resource != null)
                {
                    clinicsComboBox.Text = resource.ClinicName;
                    // The placeholder is removed while a clinic name is shown. It is restored only
                    // when resource is null.
                    clinicsComboBox.EmptyText = string.Empty;
                    clinicsComboBox.IsDropDownOpen = false;
                }
                else
                {
                    clinicsComboBox.Text = string.Empty;
                    clinicsComboBox.EmptyText = "(Select a Clinic)";
                }
            }
            clinicsComboBox.IsDropDownOpen = false;
            RadOutlookBar1.SelectedIndex = 0;
        }

        public void UpdateSelectedResourceGroup(SchdResourceGroup resourceGroup)
        {
            ResourceGroupComboBox.SelectedItem = resourceGroup;
        }

        public void UpdateSelectedProvider(Provider provider)
        {
            ProviderComboBox.SelectedItem = provider;
        }

        /// <summary>
        /// called from MainView hotkey (ctrl+1/2/3).
        /// </summary>
        public void HotKeyHandler(Key k)
        {
            // The test is an exact equality, so Ctrl alone triggers a hotkey and Ctrl+Shift+2 does
            // not. Ctrl+1 is not handled here.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (k)
                {
                    case Key.D2:
                        {
                            Keyboard.Focus(Calendar);
                        }
                        break;
                    case Key.D3:
                        {
                            SetResourceComboBoxFocus();
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Returns null when the DataContext is not a GroupPresentationModel. Every handler that
        /// uses Model then fails.
        /// </summary>
        public GroupPresentationModel Model
        {
            get
            {
                return DataContext as GroupPresentationModel;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion

        #region Calendar
        /// <summary>
        /// Attaches or detaches the calendar handler so the model can change the calendar without
        /// triggering a day-range reload. Two true calls in a row attach it twice, and then each
        /// change runs it twice.
        /// </summary>
        public void Use_Calendar_SelectionChanged(bool useIt)
        {
            if (useIt)
                Calendar.SelectionChanged += Calendar_SelectionChanged;
            else
                Calendar.SelectionChanged -= Calendar_SelectionChanged;
        }

        private void Calendar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added date is used. It is stored as text with DateTime.ToString, in
            // the current culture's format, before the model shows the range around that date.
            if (e.AddedItems.Count > 0)
            {
                Keys.RequestKeys.CurrentSelectedDesiredDate = e.AddedItems[0].ToString();
                Model.ViewDayRange((DateTime)e.AddedItems[0]);
            }
        }

        #endregion

        #region Monitor _radComboBox SelectionChanged
        /// <summary>
        /// Walks up the visual tree from current, itself included, and returns the first element of
        /// type T. It returns null once it reaches the root without a match.
        /// </summary>
        private static T FindAnchestor<T>(DependencyObject current)
    where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }
        #endregion

        #region ResourceCombo
        private void clinicsComboBox_DoSearchProcess(string searchText)
        {
            // fetch resources which name starts with the inputText
            Model.ResourceStringChanged(searchText);
        }

        private void clinicsComboBox_DoEnterKeyUpProcess(string searchText)
        {
        }

        /// <summary>
        /// Lets the model open or close the clinic drop-down, for example after search results
        /// arrive.
        /// </summary>
        public void SetResourceComboBoxOpen(bool openDropDown)
        {
            clinicsComboBox.IsDropDownOpen = openDropDown;
        }

        public void SetResourceComboBoxFocus()
        {
            // Focus sets logical focus and Keyboard.Focus sets keyboard focus, so both are called
            // to put the caret in the combo.
            clinicsComboBox.Focus();
            Keyboard.Focus(clinicsComboBox);
        }
        #endregion        

        #region ProviderCombo
        /// <summary>
        /// The provider combo's text as of its last TextChanged. It is read later by the timer and
        /// by the Enter handling.
        /// </summary>
        public string ProviderSearchString { get; set; }

        /// <summary>
        /// Elapsed runs on a thread-pool thread, so the model call is marshalled to the UI thread
        /// through the Dispatcher. ProviderSearchString is read when the queued action runs, not
        /// when the timer fires.
        /// </summary>
        private void providerSearchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _providerSearchTimer.Stop();
            Dispatcher.BeginInvoke(new Action(() => Model.ProviderStringChanged(ProviderSearchString)));
        }


        /// <summary>
        /// Every key-up stops the timer first, so a lookup happens only after a full interval
        /// without typing. Enter never starts a lookup.
        /// </summary>
        private void ProviderComboBox_OnKeyUp(object sender, KeyEventArgs e)
        {
            _providerSearchTimer.Stop();

            // With search text "SMI" and "SMITH,JOHN" selected, Enter displays that provider. With
            // "JONES" selected, nothing happens. The match is culture-sensitive and
            // case-sensitive.
            if (e != null && e.Key == Key.Return && !string.IsNullOrEmpty(ProviderSearchString))
            {
                if (ProviderComboBox.SelectedItem != null)
                {
                    Provider p = ProviderComboBox.SelectedItem as Provider;
                    if (p != null)
                        if (p.Name != null)
                            if (p.Name.StartsWith(ProviderSearchString))
                                Model.ExecuteSchedulerDisplayProviderCommand(p);
                }
                return;
            }
            else if (Keys.Methods.ComboBoxStartDataLookupKey(e.Key))
                _providerSearchTimer.Start();
        }


        private void ProviderCombo_GotFocus(object sender, RoutedEventArgs e)
        {
        }


        private void ProviderCombo_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Keeps ProviderSearchString in step with the combo text for the timer and key-up
        /// handlers.
        /// </summary>
        private void ProviderComboBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            ProviderSearchString = ((RadComboBox)sender).Text;
        }

        private void ProviderComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // If no appointment request is selected, the calendar jumps to today and today's
                // short date becomes the desired date before the provider is shown.
                if (Keys.SelectedAppointmentRequest == null)
                {
                    Model.ViewDayRange(DateTime.Now.Date);
                    Keys.RequestKeys.CurrentSelectedDesiredDate = DateTime.Now.Date.ToShortDateString();
                }


                // The first added item is stored on the model and then displayed. An item that is
                // not a Provider is passed on as null.
                Model.Provider = e.AddedItems[0] as Provider;
                Model.ExecuteSchedulerDisplayProviderCommand(e.AddedItems[0] as Provider);
            }
        }

        public void SetProviderComboBoxOpen(bool openDropDown)
        {
            ProviderComboBox.IsDropDownOpen = openDropDown;
        }

        /// <summary>
        /// Requests the next page of providers when the list is scrolled near its bottom. This
        /// happens only once the typed text is at least Keys.ProviderSearchCharMin characters long.
        /// </summary>
        private void ProviderComboBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(ProviderComboBox.Text)) return;
            if (ProviderComboBox.Text.Length < Keys.ProviderSearchCharMin) return;

            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;

            // VerticalOffset above 0 keeps a short list from triggering at rest. For example, with
            // ScrollableHeight 500 and a margin of 50, the request fires once the offset reaches
            // 450.
            if (scrollViewer != null)
                if ((scrollViewer.VerticalOffset > 0) &&
                    (scrollViewer.VerticalOffset >= (scrollViewer.ScrollableHeight - Keys.ProviderSearchGetNextWithin)))
                {
                    // The text is copied before queuing, so the model gets the search text from
                    // the moment of the scroll even if the user keeps typing.
                    string searchText = ProviderComboBox.Text;
                    Dispatcher.BeginInvoke(new Action(() => Model.ProvidersScrollChanged(searchText, scrollViewer)));
                }
        }

        #endregion

        #region ResourceGroupCombo

        /// <summary>
        /// The group combo's text as of its last TextChanged, used the same way as
        /// ProviderSearchString.
        /// </summary>
        public string ResourceGroupSearchString { get; set; }

        /// <summary>
        /// Same UI-thread marshalling as the provider timer, but it calls
        /// ResourceGroupStringChanged.
        /// </summary>
        private void resourceGroupSearchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _resourceGroupSearchTimer.Stop();
            Dispatcher.BeginInvoke(new Action(() => Model.ResourceGroupStringChanged(ResourceGroupSearchString)));
        }

        private void ResourceGroupCombo_GotFocus(object sender, RoutedEventArgs e)
        {

        }


        private void ResourceGroupCombo_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// This mirrors the provider key-up handling. On Enter, a selected group whose name starts
        /// with the search text is displayed, and no lookup is started.
        /// </summary>
        private void ResourceGroupComboBox_OnKeyUp(object sender, KeyEventArgs e)
        {
            _resourceGroupSearchTimer.Stop();

            if (e.Key == Key.Return && !string.IsNullOrEmpty(ResourceGroupSearchString))
            {
                if (ResourceGroupComboBox.SelectedItem != null)
                {
                    SchdResourceGroup srg = ResourceGroupComboBox.SelectedItem as SchdResourceGroup;

                    if (srg != null)
                        if (srg.Name.StartsWith(ResourceGroupSearchString))
                            Model.ExecuteSchedulerDisplayGroupCommand(srg);
                }
                return;
            }
            else if (Keys.Methods.ComboBoxStartDataLookupKey(e.Key))
                _resourceGroupSearchTimer.Start();
        }

        private void ResourceGroupComboBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            ResourceGroupSearchString = ((RadComboBox)sender).Text;
        }

        /// <summary>
        /// Unlike a provider selection, this does not reset the calendar date before the group is
        /// displayed.
        /// </summary>
        private void ResourceGroupComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
                Model.ExecuteSchedulerDisplayGroupCommand(e.AddedItems[0] as SchdResourceGroup);
        }

        /// <summary>
        /// Lets the model open or close the group drop-down.
        /// </summary>
        public void SetResourceGroupComboBoxOpen(bool openDropDown)
        {
            ResourceGroupComboBox.IsDropDownOpen = openDropDown;

        }
        #endregion
    }
}
