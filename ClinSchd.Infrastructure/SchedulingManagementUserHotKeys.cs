using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Event that should get fired when a hot key that affects the Scheduling Management Scheduling
    /// user or resource group member while it's active is being invoked via function keys
    /// </summary>
    public class SchedulingManagementUserHotKeys : CompositePresentationEvent<Key>
    {
    }
}
