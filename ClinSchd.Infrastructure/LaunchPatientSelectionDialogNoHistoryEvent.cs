/*
 * Composite event whose payload is another Patient event, which subscribers can publish a Patient
 * through.
 */
using Microsoft.Practices.Composite.Presentation.Events;
using ClinSchd.Infrastructure.Models;


namespace ClinSchd.Infrastructure
{
    public class LaunchPatientSelectionDialogNoHistoryEvent : CompositePresentationEvent<CompositePresentationEvent<Patient>>
    {

    }
}
