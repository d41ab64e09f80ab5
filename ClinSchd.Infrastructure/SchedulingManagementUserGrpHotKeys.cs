using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Event that should get fired when a hot key that affects the Scheduling Management Scheduling
    /// group While it's isn active is being invoked via function keys
    /// </summary>
    public class SchedulingManagementUserGrpHotKeys : CompositePresentationEvent<Key>
    {
    }
}
