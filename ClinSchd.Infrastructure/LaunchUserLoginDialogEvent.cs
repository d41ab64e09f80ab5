using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Defines the contract for publishing an event similar to the Logout - Login button on the Task Area
    /// FlowControl module.
    /// </summary>
    public class LaunchUserLoginDialogEvent : CompositePresentationEvent<string>
    {

    }
}
