/*
 * Attached to a Telerik grid column, this behavior gives the column a new FilteringControl and
 * listens for its Loaded and Unloaded events. On load it finds the apply button, hooks its click
 * and queues keyboard focus onto it. Applying a filter closes the enclosing popup, and both that
 * and unloading move focus back to the column's header cell. Detaching removes the click and
 * Loaded handlers.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ClinSchd.Infrastructure.Controls
{
    public class CustomGridViewFilteringControl:Behavior<GridViewBoundColumnBase>
    {
        private FilteringControl customFilteringControl;
        private Button applyFilterButton;

        protected override void OnAttached()
        {
            this.customFilteringControl = new FilteringControl(this.AssociatedObject);
            this.customFilteringControl.Loaded += this.OnFilteringControlLoaded;
            this.customFilteringControl.Unloaded += this.CustomFilteringControl_Unloaded;
            this.AssociatedObject.FilteringControl = this.customFilteringControl;
        }

        private void CustomFilteringControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ResetHeaderFocus();
        }

        private void OnFilteringControlLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The button is matched by its template part name among the control's visual
            // descendants; if no such button exists, no click handler is added and focus is not
            // moved.
            this.applyFilterButton = this.customFilteringControl.ChildrenOfType<Button>().Where(b => b.Name == "PART_ApplyFilterButton").FirstOrDefault();
            if (this.applyFilterButton !=null)
            {
                this.applyFilterButton.Click += this.OnApplyFilter;
                // Focus is queued on the dispatcher rather than set directly, so it runs after the
                // Loaded event has finished.
                this.Dispatcher.BeginInvoke(
                    new System.Action(
                        () =>
                            {
                                this.applyFilterButton.Focus(); 
                            }));
            }
        }

        private void OnApplyFilter(object sender, System.Windows.RoutedEventArgs e)
        {
            // The popup is found by walking up the visual tree from the button; if none is found,
            // neither the popup nor focus is changed.
            var popup = this.applyFilterButton.ParentOfType<System.Windows.Controls.Primitives.Popup>();
            if (popup!=null)
            {
                popup.IsOpen = false;
                this.ResetHeaderFocus();
            }
        }

        private void ResetHeaderFocus()
        {
            // When the filtering control has no header cell above it in the visual tree, focus is
            // left where it is.
            var gridViewHeaderCell = this.customFilteringControl.ParentOfType<GridViewHeaderCell>();
            if (gridViewHeaderCell != null)
            {
                gridViewHeaderCell.Focus();
            }

        }

        protected override void OnDetaching()
        {
            if (this.applyFilterButton != null)
            {
                this.applyFilterButton.Click -= this.OnApplyFilter;
            }
            this.customFilteringControl.Loaded -= this.OnFilteringControlLoaded;
        }
    }
}
