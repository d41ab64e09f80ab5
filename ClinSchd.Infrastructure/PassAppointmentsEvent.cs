/*
 * Declares an aggregator event that carries a SchdAppointment to subscribers.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class PassAppointmentsEvent : CompositePresentationEvent<SchdAppointment>
    {
    }
}
