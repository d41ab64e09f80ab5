/*
 * Composite Presentation event whose payload is an IProcessRequestModel instance.
 */
using ClinSchd.Modules.VAR.Models;
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Modules.VAR.Events
{
    public class VAR_LaunchProcessDialog : CompositePresentationEvent<IProcessRequestModel> { }
}
