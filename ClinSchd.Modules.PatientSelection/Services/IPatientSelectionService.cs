/*
 * Declares the service that shows the patient-selection dialog with a callback for when it closes,
 * and that opens the demographic editor for a command and a model.
 */
using System;
using ClinSchd.Infrastructure.Models;
using BELBERIA.Infrastructure;
using ClinSchd.Modules.PatientSelection.PatientSelection;
using ClinSchd.Modules.PatientSelection.PatientSelection.ChildModules.PatientDemographics;

namespace ClinSchd.Modules.PatientSelection.Services
{
    public interface IPatientSelectionService
    {
        /// <summary>
        /// The type parameter is named PatientSelectionPresentationModel, so inside this method
        /// that name means whatever type argument is given, not the class of that name.
        /// </summary>
        void ShowDialog<PatientSelectionPresentationModel>(IPatientSelectionView view, PatientSelectionPresentationModel viewModel, Action onDialogClose);
        void ShowDemographicEditor(string command, IPatientInformationPresentationModel model);
    }
}
