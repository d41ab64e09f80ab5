/*
 * Declares an aggregator event that carries a SchdAppointment to its subscribers.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class LaunchMarkAsNoShowDialogEvent : CompositePresentationEvent<SchdAppointment>
    {
    }
}
