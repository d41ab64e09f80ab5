/*
 * Composite event with a string payload; inherits all behaviour from its base.
 */
using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    public class LoadGlobalRecordsetsEvent : CompositePresentationEvent<string>
    {

    }
}
