/*
 * Composite event carrying a string payload, with no members of its own.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Infrastructure
{
    public class RefreshAvailability : CompositePresentationEvent<string>
    {
    }
}
