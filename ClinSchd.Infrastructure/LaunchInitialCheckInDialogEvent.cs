using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Defines the contract for publishing an event similar to the Initial Entry button on the Options section
    /// of the Task Area FlowControl module and the behavior when this command launches the 
    /// ClinSchd.Modules.TaskArea InitialCheckInDialog.
    /// </summary>
    public class LaunchInitialCheckInDialogEvent : CompositePresentationEvent<string>
    {
    }
}
