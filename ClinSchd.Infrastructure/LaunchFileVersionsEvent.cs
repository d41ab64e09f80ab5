/*
 * Composite event whose payload is a plain string; no members added.
 */
using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    public class LaunchFileVersionsEvent : CompositePresentationEvent<string>
    {
    }
}
