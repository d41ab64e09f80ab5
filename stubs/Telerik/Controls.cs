// Stand-in for the simple Telerik UI for WPF controls: RadButton, RadComboBox, Label, RadCalendar,
// RadOutlookBar/RadOutlookBarItem. The project's own code, written from the callers: each derives
// from the matching WPF control and adds only what the callers use that the WPF control lacks.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    /// <summary>A Button.</summary>
    public class RadButton : Button
    {
    }

    /// <summary>A ComboBox.</summary>
    public class RadComboBox : ComboBox
    {
    }

    /// <summary>
    /// A Label. Keeps Telerik's name, so code that imports both System.Windows.Controls and
    /// Telerik.Windows.Controls must qualify it (the callers write Telerik.Windows.Controls.Label).
    /// </summary>
    public class Label : System.Windows.Controls.Label
    {
    }

    /// <summary>
    /// A Calendar that also raises SelectionChanged (with the added and removed dates) whenever its
    /// selected dates change; the callers listen to SelectionChanged.
    /// </summary>
    public class RadCalendar : Calendar
    {
        public event SelectionChangedEventHandler SelectionChanged;

        protected override void OnSelectedDatesChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDatesChanged(e);
            SelectionChanged?.Invoke(this, e);
        }
    }

    /// <summary>An outlook bar: one item shown at a time, chosen by SelectedIndex (a TabControl).</summary>
    public class RadOutlookBar : TabControl
    {
        protected override System.Windows.DependencyObject GetContainerForItemOverride() => new RadOutlookBarItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadOutlookBarItem;
    }

    /// <summary>One item of a RadOutlookBar.</summary>
    public class RadOutlookBarItem : TabItem
    {
    }
}
