/*
 * Declares an aggregator event whose subscribers receive a string payload.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class DisplayWalkInEvent : CompositePresentationEvent<string>
    {
    }
}
