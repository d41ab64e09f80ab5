/*
 * Declares a batch of aggregator events: two carry a Provider, two a SchdAppointment, two a
 * SchdResourceGroup, five a string, and one a SchedulerViewDateEventArgs that pairs a sender
 * string with a new date.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class ProviderSelectedEvent : CompositePresentationEvent<Provider>
    {
        
    }

    public class ManagementItemAddedEvent : CompositePresentationEvent<string>
    {
    }

    public class SchedulerDisplayProviderEvent : CompositePresentationEvent<Provider>
    {
        
    }

    public class LaunchPatientSelectionDialogEvent : CompositePresentationEvent<string>
    {

    }

    public class ViewAppointmentEvent : CompositePresentationEvent<SchdAppointment>
    {

    }

    public class EditAppointmentEvent : CompositePresentationEvent<SchdAppointment>
    {

    }

    /// <summary>
    /// Both properties have public setters, so one subscriber can change the payload instance that
    /// the publisher and the other subscribers also hold.
    /// </summary>
    public class SchedulerViewDateEventArgs
    {
        public string Sender { get; set; }
        public System.DateTime NewDate { get; set; }

        public SchedulerViewDateEventArgs(string sender, System.DateTime newDate)
        {
            Sender = sender;
            NewDate = newDate;
        }
    }
    
    /// <summary>
    /// Subscribers get the new date together with the Sender string that the publisher set.
    /// </summary>
    public class SchedulerViewDateEvent : CompositePresentationEvent<SchedulerViewDateEventArgs>
    {
        
    }

    public class SchedulerDisplayGroupEvent : CompositePresentationEvent<SchdResourceGroup>
    {
        
    }

    public class ResourceGroupSelectedEvent : CompositePresentationEvent<SchdResourceGroup>
    {
        
    }

    public class LaunchAddAccessGroupDialogEvent : CompositePresentationEvent<string>
    {
        
    }

    public class LaunchAddAccessTypeDialogEvent : CompositePresentationEvent<string>
    {
        
    }

    public class LaunchAddResourceDialogEvent : CompositePresentationEvent<string>
    {
        
    }
}
