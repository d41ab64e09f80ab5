using System;
using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Event that should get fired when a copy operation is being invoked via function keys - the Scheduler is the only place this would be used
    /// </summary>
    public class CopyKeysPressedEvent : CompositePresentationEvent<Object>
    {

    }
}
