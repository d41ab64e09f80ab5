/*
 * Declares an aggregator event that carries a Patient to its subscribers.
 */
using Microsoft.Practices.Composite.Presentation.Events;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Infrastructure
{
    public class SchedulerPatientEvent : CompositePresentationEvent<Patient>
    {
    }
}
