/*
 * Declares what the demographic editor view offers: a presentation model, which callers can read
 * and set, and a DialogResult flag that its OK and Cancel handlers set before closing.
 */
using Microsoft.Practices.Composite.Events;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Behaviors;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using Telerik.Windows.Controls.GridView;

namespace ClinSchd.Modules.PatientSelection.PatientSelection.ChildModules.PatientDemographics
{
    public interface IPatientInformation
    {
        IPatientInformationPresentationModel Model { get; set; }
        bool DialogResult { get; set; }

    }
}
