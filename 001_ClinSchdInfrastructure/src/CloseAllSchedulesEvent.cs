using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Asks every open schedule to close; the payload names who asks.
    /// </summary>
    public class CloseAllSchedulesEvent : CompositePresentationEvent<string>
    {
    }
}
