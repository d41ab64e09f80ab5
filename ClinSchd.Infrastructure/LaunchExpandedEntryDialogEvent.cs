using System.Collections.Generic;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Defines the contract for publishing an event similar to the Expanded Entry button on the Options sect
    /// of the Task Area FlowControl module and the method of behavior when this command launches the 
    /// ClinSchd.Modules.TaskArea ExpandedEntryDialog.
    /// </summary>
    public class LaunchExpandedEntryDialogEvent : CompositePresentationEvent<Dictionary<string, string>>
    {

    }
}
