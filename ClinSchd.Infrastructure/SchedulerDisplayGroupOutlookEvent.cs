using Microsoft.Practices.Composite.Presentation.Events;
using ClinSchd.Infrastructure.Models;


namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Fired when a double-click occurs on an entry in the Group listview and will consume a
    /// SchdResourceGroup object
    /// </summary>
    public class SchedulerDisplayGroupOutlookEvent : CompositePresentationEvent<SchdResourceGroup>
    {

    }
}
