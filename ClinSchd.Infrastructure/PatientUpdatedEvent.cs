using Microsoft.Practices.Composite.Presentation.Events;
using ClinSchd.Infrastructure.Models;


namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// The PatientUpdateEvent is an Event that will be published by the PatientSearchDialog so that a
    /// Patient can be updated and have the results of this update conveyed to the DetailTabGroup
    /// </summary>
    public class PatientUpdatedEvent : CompositePresentationEvent<Patient>
    {
    }
}
