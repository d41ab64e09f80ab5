/*
 * Declares an aggregator event whose payload is a list of SchdResource objects.
 */
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Presentation.Events;
using System.Collections.Generic;

namespace ClinSchd.Infrastructure
{
    public class LaunchFindApptDialogEvent : CompositePresentationEvent<IList<SchdResource>>
    {
    }
}
