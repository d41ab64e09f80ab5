/*
 * Declares an aggregator event that carries a string payload to subscribers.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class LaunchChangeDivisionDialogEvent : CompositePresentationEvent<string>
    {
    }
}
