/*
 * Declares an aggregator event whose subscribers receive a SchdResource payload.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class SchedulerDisplayEvent : CompositePresentationEvent<SchdResource>
    {
    }
}
