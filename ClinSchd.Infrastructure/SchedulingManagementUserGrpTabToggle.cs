using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Event designed to tell modules to react to a TabItem header textblock or icon change in the
    /// DetailsTabGroupView grouping when the query for resource group members has a passed/supplied
    /// resourcegroupid that's associated with a FACILITY resource group
    /// </summary>
    public class SchedulingManagementUserGrpTabToggle : CompositePresentationEvent<string>
    {
    }
}
