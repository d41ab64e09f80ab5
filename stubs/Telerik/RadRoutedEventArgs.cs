// Stand-in for Telerik.Windows.RadRoutedEventArgs, the argument type of Telerik's routed events
// (e.g. RadContextMenu.ItemClick). The project's own code, written from the callers, which read
// e.Source.
using System;
using System.Windows;

namespace Telerik.Windows
{
    /// <summary>Handler of a routed event carrying RadRoutedEventArgs.</summary>
    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);

    /// <summary>Routed event arguments of the Telerik stand-in controls.</summary>
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs()
        {
        }

        public RadRoutedEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }

        public RadRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is RadRoutedEventHandler handler)
                handler(genericTarget, this);
            else
                base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }
}
