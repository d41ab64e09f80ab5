/*
 * Payload is another event carrying SchdResource, which the receiver can publish a resource on.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class LaunchResourceAvailabilityDialogEvent : CompositePresentationEvent<CompositePresentationEvent<SchdResource>>
    {
    }
}
