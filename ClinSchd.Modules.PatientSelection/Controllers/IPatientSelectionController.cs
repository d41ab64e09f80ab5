/*
 * Declares what a patient-selection controller offers to its callers: a presentation model, a Run
 * entry point, a way to open the demographic editor with a command string, and the selected
 * patient identifier, which callers can read and set.
 */
using System.Windows;
using Microsoft.Practices.Composite;
using Unity;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.PatientSelection.PatientSelection;
using ClinSchd.Modules.PatientSelection.PatientSelection.ChildModules.PatientDemographics;
using ClinSchd.Modules.PatientSelection.Services;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using BELBERIA.Presentation.Infrastructure;
using BELBERIA.Presentation.Infrastructure.Resources;
using BELBERIA.Presentation.Infrastructure.Views;
using System.Diagnostics.CodeAnalysis;

namespace ClinSchd.Modules.PatientSelection.Controllers
{
    public interface IPatientSelectionController
    {
        IPatientSelectionPresentationModel Model { get; }
        void Run();
        void RunDemographicEditor(string command);

        /// <summary>
        /// The identifier is a string, so callers pass and compare it as text, not as a number.
        /// </summary>
        string SelectedPatientIEN { get; set; }
    }
}
