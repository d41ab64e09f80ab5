// Stand-in for Telerik's older drag-and-drop API (Telerik.Windows.Controls.DragDrop:
// RadDragAndDropManager, DragDropOptions, DragDropEventArgs, DragDropQueryEventArgs, DragStatus)
// and for the attached property Telerik.Windows.DragDrop.DragDropManager.AllowDrag. The project's
// own code, written from the callers.
//
// How it works: an element with DragDropManager.AllowDrag=true is a drag source. When the left
// button is pressed on it and the mouse moves past the system drag distance, DragQuery is raised
// on it (bubbling, so a grid hears it for its rows); a handler sets QueryResult=true to allow the
// drag and may set Options.Payload. DragInfo then follows with Status=DragInProgress (a handler may
// set Options.DragCue, which is shown next to the mouse), and a WPF drag operation runs.
// Elements given a drop handler (AddDropQueryHandler/AddDropInfoHandler) are drop targets: while
// the drag is over one, DropQuery is raised on it and its QueryResult decides whether a drop is
// possible (DragInfo on the source and DropInfo on the target report DropPossible or
// DropImpossible); on a drop, DropInfo reports DropComplete. Finally DragInfo on the source
// reports DragComplete (dropped) or DragCancel.
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Telerik.Windows.Controls.DragDrop
{
    /// <summary>Stage of a drag-and-drop operation.</summary>
    public enum DragStatus
    {
        DragQuery,
        DragInProgress,
        DragComplete,
        DragCancel,
        DropQuery,
        DropPossible,
        DropImpossible,
        DropComplete
    }

    /// <summary>What is dragged, from where to where, and how far the operation has got.</summary>
    public class DragDropOptions
    {
        /// <summary>The element the drag started on.</summary>
        public FrameworkElement Source { get; internal set; }

        /// <summary>The drop target the drag is over (or was dropped on), else null.</summary>
        public FrameworkElement Destination { get; internal set; }

        /// <summary>The dragged data; set by the DragQuery handler.</summary>
        public object Payload { get; set; }

        /// <summary>What is shown next to the mouse while dragging; set by a DragInfo handler.</summary>
        public object DragCue { get; set; }

        public DragStatus Status { get; internal set; }

        internal bool Dropped { get; set; }
    }

    /// <summary>Arguments of DragInfo and DropInfo.</summary>
    public class DragDropEventArgs : RadRoutedEventArgs
    {
        public DragDropEventArgs(RoutedEvent routedEvent, object source, DragDropOptions options)
            : base(routedEvent, source)
        {
            Options = options;
        }

        public DragDropOptions Options { get; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is EventHandler<DragDropEventArgs> handler)
                handler(genericTarget, this);
            else
                base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }

    /// <summary>Arguments of DragQuery and DropQuery: a handler answers through QueryResult.</summary>
    public class DragDropQueryEventArgs : DragDropEventArgs
    {
        public DragDropQueryEventArgs(RoutedEvent routedEvent, object source, DragDropOptions options)
            : base(routedEvent, source, options)
        {
        }

        public bool? QueryResult { get; set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is EventHandler<DragDropQueryEventArgs> handler)
                handler(genericTarget, this);
            else
                base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }

    /// <summary>Registers drag and drop handlers and runs drag operations (see the file header).</summary>
    public static class RadDragAndDropManager
    {
        public static readonly RoutedEvent DragQueryEvent = EventManager.RegisterRoutedEvent(
            "DragQuery", RoutingStrategy.Bubble, typeof(EventHandler<DragDropQueryEventArgs>), typeof(RadDragAndDropManager));

        public static readonly RoutedEvent DragInfoEvent = EventManager.RegisterRoutedEvent(
            "DragInfo", RoutingStrategy.Bubble, typeof(EventHandler<DragDropEventArgs>), typeof(RadDragAndDropManager));

        public static readonly RoutedEvent DropQueryEvent = EventManager.RegisterRoutedEvent(
            "DropQuery", RoutingStrategy.Bubble, typeof(EventHandler<DragDropQueryEventArgs>), typeof(RadDragAndDropManager));

        public static readonly RoutedEvent DropInfoEvent = EventManager.RegisterRoutedEvent(
            "DropInfo", RoutingStrategy.Bubble, typeof(EventHandler<DragDropEventArgs>), typeof(RadDragAndDropManager));

        private static readonly ConditionalWeakTable<UIElement, DragSourceState> Sources = new ConditionalWeakTable<UIElement, DragSourceState>();
        private static readonly ConditionalWeakTable<UIElement, object> Targets = new ConditionalWeakTable<UIElement, object>();
        private static Popup _cuePopup;

        public static void AddDragQueryHandler(DependencyObject target, EventHandler<DragDropQueryEventArgs> handler)
        {
            AsElement(target).AddHandler(DragQueryEvent, handler);
        }

        public static void AddDragInfoHandler(DependencyObject target, EventHandler<DragDropEventArgs> handler)
        {
            AsElement(target).AddHandler(DragInfoEvent, handler);
        }

        public static void AddDropQueryHandler(DependencyObject target, EventHandler<DragDropQueryEventArgs> handler)
        {
            UIElement element = AsElement(target);
            element.AddHandler(DropQueryEvent, handler);
            MakeDropTarget(element);
        }

        public static void AddDropInfoHandler(DependencyObject target, EventHandler<DragDropEventArgs> handler)
        {
            UIElement element = AsElement(target);
            element.AddHandler(DropInfoEvent, handler);
            MakeDropTarget(element);
        }

        private static UIElement AsElement(DependencyObject target)
        {
            if (target is UIElement element)
                return element;
            throw new ArgumentException("Drag and drop handlers can only be added to a UIElement.", nameof(target));
        }

        // ----- drag sources -----

        private sealed class DragSourceState
        {
            public Point PressPoint;
            public bool Pressed;
            public bool Dragging;
        }

        /// <summary>Makes the element a drag source (called when DragDropManager.AllowDrag becomes true).</summary>
        internal static void EnableDragSource(UIElement element)
        {
            if (Sources.TryGetValue(element, out _))
                return;
            Sources.Add(element, new DragSourceState());
            element.PreviewMouseLeftButtonDown += OnSourceMouseDown;
            element.PreviewMouseLeftButtonUp += OnSourceMouseUp;
            element.PreviewMouseMove += OnSourceMouseMove;
        }

        private static void OnSourceMouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = (UIElement)sender;
            if (!Sources.TryGetValue(element, out DragSourceState state))
                return;
            state.Pressed = Telerik.Windows.DragDrop.DragDropManager.GetAllowDrag(element);
            state.PressPoint = e.GetPosition(element);
        }

        private static void OnSourceMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Sources.TryGetValue((UIElement)sender, out DragSourceState state))
                state.Pressed = false;
        }

        private static void OnSourceMouseMove(object sender, MouseEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null || !Sources.TryGetValue(element, out DragSourceState state) || !state.Pressed || state.Dragging)
                return;
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                state.Pressed = false;
                return;
            }

            Vector moved = e.GetPosition(element) - state.PressPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            state.Pressed = false;
            state.Dragging = true;
            try
            {
                RunDrag(element);
            }
            finally
            {
                state.Dragging = false;
            }
        }

        private static void RunDrag(FrameworkElement source)
        {
            var options = new DragDropOptions { Source = source, Status = DragStatus.DragQuery };
            var query = new DragDropQueryEventArgs(DragQueryEvent, source, options);
            source.RaiseEvent(query);
            if (query.QueryResult != true)
                return;

            options.Status = DragStatus.DragInProgress;
            source.RaiseEvent(new DragDropEventArgs(DragInfoEvent, source, options));
            ShowCue(options);

            try
            {
                System.Windows.DragDrop.DoDragDrop(source, new DataObject(typeof(DragDropOptions), options), DragDropEffects.Move | DragDropEffects.Copy);
            }
            finally
            {
                HideCue();
            }

            options.Status = options.Dropped ? DragStatus.DragComplete : DragStatus.DragCancel;
            source.RaiseEvent(new DragDropEventArgs(DragInfoEvent, source, options));
        }

        // ----- drop targets -----

        private static void MakeDropTarget(UIElement element)
        {
            if (Targets.TryGetValue(element, out _))
                return;
            Targets.Add(element, null);
            element.AllowDrop = true;
            element.DragEnter += OnTargetDragOver;
            element.DragOver += OnTargetDragOver;
            element.Drop += OnTargetDrop;
        }

        private static DragDropOptions OptionsOf(DragEventArgs e) => e.Data.GetData(typeof(DragDropOptions)) as DragDropOptions;

        /// <summary>Asks the target whether the drag can be dropped on it, and tells both sides.</summary>
        private static bool QueryDrop(FrameworkElement target, DragDropOptions options)
        {
            options.Destination = target;
            options.Status = DragStatus.DropQuery;
            var query = new DragDropQueryEventArgs(DropQueryEvent, target, options);
            target.RaiseEvent(query);
            bool possible = query.QueryResult == true;

            options.Status = possible ? DragStatus.DropPossible : DragStatus.DropImpossible;
            target.RaiseEvent(new DragDropEventArgs(DropInfoEvent, target, options));
            options.Source?.RaiseEvent(new DragDropEventArgs(DragInfoEvent, options.Source, options));
            return possible;
        }

        private static void OnTargetDragOver(object sender, DragEventArgs e)
        {
            DragDropOptions options = OptionsOf(e);
            if (options == null || !(sender is FrameworkElement target))
                return;
            bool possible = QueryDrop(target, options);
            e.Effects = possible ? DragDropEffects.Move : DragDropEffects.None;
            MoveCue(target, e.GetPosition(target));
            e.Handled = true;
        }

        private static void OnTargetDrop(object sender, DragEventArgs e)
        {
            DragDropOptions options = OptionsOf(e);
            if (options == null || !(sender is FrameworkElement target))
                return;
            if (QueryDrop(target, options))
            {
                options.Status = DragStatus.DropComplete;
                options.Dropped = true;
                target.RaiseEvent(new DragDropEventArgs(DropInfoEvent, target, options));
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        // ----- drag cue -----

        private static void ShowCue(DragDropOptions options)
        {
            HideCue();
            if (options.DragCue == null)
                return;
            UIElement cue = options.DragCue as UIElement ?? new ContentPresenter { Content = options.DragCue };
            _cuePopup = new Popup
            {
                Child = cue,
                AllowsTransparency = true,
                IsHitTestVisible = false,
                Placement = PlacementMode.Mouse
            };
            _cuePopup.IsOpen = true;
        }

        /// <summary>Keeps the cue beside the mouse while it is over a drop target.</summary>
        private static void MoveCue(FrameworkElement target, Point position)
        {
            if (_cuePopup == null)
                return;
            _cuePopup.Placement = PlacementMode.Relative;
            _cuePopup.PlacementTarget = target;
            _cuePopup.HorizontalOffset = position.X + 16;
            _cuePopup.VerticalOffset = position.Y + 16;
        }

        private static void HideCue()
        {
            if (_cuePopup == null)
                return;
            _cuePopup.IsOpen = false;
            _cuePopup.Child = null;
            _cuePopup = null;
        }
    }
}

namespace Telerik.Windows.DragDrop
{
    /// <summary>Holds the AllowDrag attached property: true makes an element a drag source.</summary>
    public static class DragDropManager
    {
        public static readonly DependencyProperty AllowDragProperty =
            DependencyProperty.RegisterAttached("AllowDrag", typeof(bool), typeof(DragDropManager),
                new PropertyMetadata(false, OnAllowDragChanged));

        public static bool GetAllowDrag(DependencyObject element) => (bool)element.GetValue(AllowDragProperty);

        public static void SetAllowDrag(DependencyObject element, bool value) => element.SetValue(AllowDragProperty, value);

        private static void OnAllowDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && d is UIElement element)
                Telerik.Windows.Controls.DragDrop.RadDragAndDropManager.EnableDragSource(element);
        }
    }
}
