/*
 * Composite event with an untyped object payload and no added members.
 */
using System;
using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    public class PrintCurrentSchedulerEvent : CompositePresentationEvent<Object>
    {

    }
}
