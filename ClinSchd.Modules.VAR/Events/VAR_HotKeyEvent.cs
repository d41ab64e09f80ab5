/*
 * Composite Presentation event whose subscribers receive a keyboard Key.
 */
using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Modules.VAR.Events
{
    public class VAR_HotKeyEvent : CompositePresentationEvent<Key> { }
}
