/*
 * Declares what the patient search screen exposes to its controller: the bound view, a close hook,
 * the chosen appointment, a command string, and search results.
 */
using System.Collections.Generic;
using Microsoft.Practices.Composite.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using BELBERIA.Presentation.Infrastructure.Views;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using BELBERIA.Presentation.Infrastructure.Resources;

namespace ClinSchd.Modules.PatientSelection.PatientSelection
{
    /// <summary>
    /// State behind the patient search screen; PatientList holds the matches for SearchString.
    /// </summary>
    public interface IPatientSelectionPresentationModel
    {
        IPatientSelectionView View { get; }
        void OnClose();
        SchdAppointment SelectedAppointment { get; set; }
        string Command { get; set; }
        /// <summary>
        /// Read-only here, unlike Command, so callers cannot change the search text through this
        /// interface.
        /// </summary>
        string SearchString { get; }

        /// <summary>
        /// The property cannot be reassigned through this interface.
        /// </summary>
        IList<Patient> PatientList { get; }
    }
}
