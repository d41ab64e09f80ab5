/*
 * Composite event whose payload is a string; it declares no members.
 */
using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    public class RefreshCurrentScheduleEvent : CompositePresentationEvent<string>
    {

    }
}
