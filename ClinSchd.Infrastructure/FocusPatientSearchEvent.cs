/*
 * Composite event with an untyped object payload; it declares no members.
 */
using System;
using Microsoft.Practices.Composite.Presentation.Events;


namespace ClinSchd.Infrastructure
{
    public class FocusPatientSearchEvent : CompositePresentationEvent<Object>
    {

    }
}
