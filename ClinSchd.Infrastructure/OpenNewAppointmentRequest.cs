using Microsoft.Practices.Composite.Presentation.Events;
using ClinSchd.Infrastructure.Models;



namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// The OpenNewAppointmentRequest Event is published when an existing appointment is to be cancelled and 
    /// rebooked.  The request to "re-book" the appointment needs the generation of a New Appointment Request
    /// in order to have the Scheduling module display an Appointment Request GUI.
    /// </summary>
    public class OpenNewAppointmentRequest : CompositePresentationEvent<NewAppointmentRequestParams>
    {
    }
}
