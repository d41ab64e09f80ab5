// Stand-in for Telerik's TreeViewDragCue, the drag cue that lists the dragged items. The project's
// own code, written from the callers, which set ItemsSource and ItemTemplate: an ItemsControl.
using System.Windows.Controls;

namespace Telerik.Windows.Controls.TreeView
{
    /// <summary>Shows the dragged items (ItemsSource) with ItemTemplate.</summary>
    public class TreeViewDragCue : ItemsControl
    {
    }
}
