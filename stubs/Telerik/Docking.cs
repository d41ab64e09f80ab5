// Stand-in for Telerik's docking controls: RadPane, RadDocking, RadSplitContainer, RadPaneGroup.
// The project's own code, written from the callers: a RadPane is a headered content control (also
// used as the root of views) with CanUserClose/CanFloat settings, and reports a left click on its
// header through the overridable OnHeaderMouseLeftButtonDown and the HeaderMouseButtonEvent event;
// RadDocking holds a RadSplitContainer that holds RadPaneGroups that hold RadPanes, shown one
// under the other (no floating, docking or closing of panes).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    /// <summary>A pane with a header.</summary>
    public class RadPane : HeaderedContentControl
    {
        public static readonly DependencyProperty CanUserCloseProperty =
            DependencyProperty.Register("CanUserClose", typeof(bool), typeof(RadPane), new PropertyMetadata(true));

        public static readonly DependencyProperty CanFloatProperty =
            DependencyProperty.Register("CanFloat", typeof(bool), typeof(RadPane), new PropertyMetadata(true));

        /// <summary>Handler of HeaderMouseButtonEvent.</summary>
        public delegate void HeaderMouseButtonEventHandler(object sender, MouseButtonEventArgs e);

        /// <summary>Raised by OnHeaderMouseLeftButtonDown when the header is clicked.</summary>
        public event HeaderMouseButtonEventHandler HeaderMouseButtonEvent;

        public bool CanUserClose
        {
            get => (bool)GetValue(CanUserCloseProperty);
            set => SetValue(CanUserCloseProperty, value);
        }

        public bool CanFloat
        {
            get => (bool)GetValue(CanFloatProperty);
            set => SetValue(CanFloatProperty, value);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (IsInHeader(e.OriginalSource as DependencyObject))
                OnHeaderMouseLeftButtonDown(this, e);
        }

        /// <summary>Called when the header is clicked with the left button; raises HeaderMouseButtonEvent.</summary>
        protected virtual void OnHeaderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HeaderMouseButtonEvent?.Invoke(sender, e);
        }

        /// <summary>True when the element is the header or lies in the template's header presenter.</summary>
        private bool IsInHeader(DependencyObject element)
        {
            for (DependencyObject d = element; d != null && d != this; d = ChildrenOfTypeExtensions.GetParent(d))
            {
                if (ReferenceEquals(d, Header))
                    return true;
                if (d is ContentPresenter presenter && presenter.TemplatedParent == this && presenter.ContentSource == "Header")
                    return true;
            }
            return false;
        }
    }
}

namespace Telerik.Windows.Controls.Docking
{
    /// <summary>The docking area; its content is normally a RadSplitContainer.</summary>
    public class RadDocking : ContentControl
    {
        public static readonly DependencyProperty HasDocumentHostProperty =
            DependencyProperty.Register("HasDocumentHost", typeof(bool), typeof(RadDocking), new PropertyMetadata(true));

        public bool HasDocumentHost
        {
            get => (bool)GetValue(HasDocumentHostProperty);
            set => SetValue(HasDocumentHostProperty, value);
        }
    }

    /// <summary>Holds pane groups, one under the other.</summary>
    public class RadSplitContainer : ItemsControl
    {
    }

    /// <summary>Holds panes, one under the other.</summary>
    public class RadPaneGroup : ItemsControl
    {
    }
}
