using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Event designed to tell modules to react to a TabItem header textblock or icon change in the
    /// DetailsTabGroupView grouping.  The messages normally will use the query for resource to 
    /// the individual user identified.
    /// </summary>
    public class SchedulingManagementUserTabToggle : CompositePresentationEvent<string>
    {
    }
}
