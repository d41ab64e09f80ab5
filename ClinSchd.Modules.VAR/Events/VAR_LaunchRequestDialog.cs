/*
 * Composite Presentation event whose subscribers receive a single string value.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Modules.VAR.Events
{
    public class VAR_LaunchRequestDialog : CompositePresentationEvent<string> { }
    
}
