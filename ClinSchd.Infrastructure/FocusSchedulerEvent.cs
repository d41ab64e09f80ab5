/*
 * Composite event carrying an untyped object payload, adding no members.
 */
using System;
using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    public class FocusSchedulerEvent : CompositePresentationEvent<Object>
    {

    }
}
