/*
 * Composite event carrying a Patient payload; adds no members of its own.
 */
using Microsoft.Practices.Composite.Presentation.Events;
using ClinSchd.Infrastructure.Models;


namespace ClinSchd.Infrastructure
{
    public class TaskSelectReportPatientEvent : CompositePresentationEvent<Patient>
    {
    }
}
