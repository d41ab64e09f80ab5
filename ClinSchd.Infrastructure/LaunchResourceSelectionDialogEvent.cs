/*
 * Payload is itself a SchdResource event, so the receiver can publish its chosen resource back.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class LaunchResourceSelectionDialogEvent : CompositePresentationEvent<CompositePresentationEvent<SchdResource>>
    {
    }
}
