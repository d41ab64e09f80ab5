using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// When the PatientSelectDialog is closed with the Cancel button, the action is the same as re-opening that 
    /// dialog while the currently selected Patient yields a null return value.  The SchedulingModule or TaskAreaModule
    /// would receive this Event and use this as a trigger to notify the DetailTabGroupView to hide the Patient-level tabs
    /// and display only the Visit-level tabs - affectively removing the presence of a currently selected patient.
    /// </summary>
    public class PatientUnselectEvent : CompositePresentationEvent<string>
    {
    }
}
