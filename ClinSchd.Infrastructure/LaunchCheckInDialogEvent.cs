/*
 * Declares an aggregator event whose subscribers receive a SchdAppointment payload.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class LaunchCheckInDialogEvent : CompositePresentationEvent<SchdAppointment>
    {
    }
}
