using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Defines the contract for publishing an event similar to the Close All Visits button on the Task Area
    /// FlowControl module.
    /// </summary>
    public class CloseSchedulesEvent : CompositePresentationEvent<string>
    {
    }
}
