/*
 * Declares an aggregator event that carries a SchdResource to subscribers.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class ResourceSelectedEvent : CompositePresentationEvent<SchdResource>
    {
    }
}
