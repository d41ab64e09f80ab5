// Stand-in for Telerik's RadContextMenu, RadMenuItem and RadMenuSeparatorItem. The project's own
// code, written from the callers: a RadContextMenu is attached to an element with the attached
// property RadContextMenu.ContextMenu (it becomes that element's context menu); it raises Opening
// before it opens (a handler that sets Handled keeps it closed), Opened when open, and ItemClick
// with the clicked RadMenuItem as Source; GetClickedElement<T>() gives the element of type T that
// was right-clicked (the clicked element or its nearest ancestor of that type).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    public class RadContextMenu : ContextMenu
    {
        /// <summary>The RadContextMenu of an element (attached).</summary>
        public static new readonly DependencyProperty ContextMenuProperty =
            DependencyProperty.RegisterAttached("ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu),
                new PropertyMetadata(null, OnContextMenuChanged));

        /// <summary>Raised (bubbling from the item) when a RadMenuItem of the menu is clicked.</summary>
        public static readonly RoutedEvent ItemClickEvent =
            EventManager.RegisterRoutedEvent("ItemClick", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadContextMenu));

        /// <summary>Raised on the menu just before it opens.</summary>
        public static readonly RoutedEvent OpeningEvent =
            EventManager.RegisterRoutedEvent("Opening", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadContextMenu));

        private DependencyObject _clickedElement;

        public event RadRoutedEventHandler ItemClick
        {
            add => AddHandler(ItemClickEvent, value);
            remove => RemoveHandler(ItemClickEvent, value);
        }

        public event RoutedEventHandler Opening
        {
            add => AddHandler(OpeningEvent, value);
            remove => RemoveHandler(OpeningEvent, value);
        }

        public static RadContextMenu GetContextMenu(DependencyObject element) => (RadContextMenu)element.GetValue(ContextMenuProperty);

        public static void SetContextMenu(DependencyObject element, RadContextMenu value) => element.SetValue(ContextMenuProperty, value);

        /// <summary>The right-clicked element if it is a T, else its nearest ancestor that is a T, else null.</summary>
        public T GetClickedElement<T>() where T : DependencyObject
        {
            if (_clickedElement is T clicked)
                return clicked;
            return _clickedElement?.ParentOfType<T>();
        }

        private static void OnContextMenuChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (!(element is FrameworkElement owner))
                return;
            owner.ContextMenuOpening -= OnOwnerContextMenuOpening;
            owner.PreviewMouseRightButtonDown -= OnOwnerRightButtonDown;
            owner.ContextMenu = (RadContextMenu)e.NewValue;
            if (e.NewValue != null)
            {
                owner.ContextMenuOpening += OnOwnerContextMenuOpening;
                owner.PreviewMouseRightButtonDown += OnOwnerRightButtonDown;
            }
        }

        private static void OnOwnerRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GetContextMenu((DependencyObject)sender) is RadContextMenu menu)
                menu._clickedElement = e.OriginalSource as DependencyObject;
        }

        private static void OnOwnerContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!(GetContextMenu((DependencyObject)sender) is RadContextMenu menu))
                return;
            // The element the menu was opened on: the event's source, or (when the event comes from
            // the owner itself) the element last right-clicked.
            if (e.OriginalSource is DependencyObject source && !ReferenceEquals(source, sender))
                menu._clickedElement = source;
            var opening = new RadRoutedEventArgs(OpeningEvent, menu);
            menu.RaiseEvent(opening);
            if (opening.Handled)
                e.Handled = true;
        }
    }

    /// <summary>A MenuItem that also raises RadContextMenu.ItemClick when clicked.</summary>
    public class RadMenuItem : MenuItem
    {
        protected override void OnClick()
        {
            base.OnClick();
            RaiseEvent(new RadRoutedEventArgs(RadContextMenu.ItemClickEvent, this));
        }
    }

    /// <summary>A separator line between menu items.</summary>
    public class RadMenuSeparatorItem : Separator
    {
    }
}
