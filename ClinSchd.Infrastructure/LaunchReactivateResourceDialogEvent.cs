/*
 * Composite event that carries a string payload and adds nothing else.
 */
using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    public class LaunchReactivateResourceDialogEvent : CompositePresentationEvent<string>
    {
    }
}
