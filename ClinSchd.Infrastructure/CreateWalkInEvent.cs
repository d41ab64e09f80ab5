using Microsoft.Practices.Composite.Presentation.Events;
using ClinSchd.Infrastructure.Models;



namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Used when a walk-in appointment is to be created.  The SchdAppointment object 
    /// will contain the fields needed to lookup extended data for the appointment so that 
    /// a walk-in appointment can be created.
    /// </summary>
    public class CreateWalkInEvent : CompositePresentationEvent<SchdAppointment>
    {
    }
}
