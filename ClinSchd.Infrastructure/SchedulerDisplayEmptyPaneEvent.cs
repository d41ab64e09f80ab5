using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// This event relays the state of the data query instance - specifically whether
    /// the query returned no rows or if the query produced no instance 
    /// </summary>
    public class SchedulerDisplayEmptyPaneEvent : CompositePresentationEvent<string>
    {
    }
}
