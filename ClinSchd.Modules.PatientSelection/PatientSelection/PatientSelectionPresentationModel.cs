/*
 * Backs the patient search screen by making itself the view's model in the constructor.
 * PatientList runs a new patient query every time it is read, using whatever SearchString holds at
 * that moment.
 */
using System.Collections.Generic;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.PatientSelection.PatientSelection
{
    /// <summary>
    /// Behind the patient search screen: the patients matching SearchString, at most
    /// Keys.MaxPatientsToReturn of them.
    /// </summary>
    public class PatientSelectionPresentationModel : IPatientSelectionPresentationModel
    {
        private readonly IDataAccessService _dataAccessService;

        public PatientSelectionPresentationModel(IPatientSelectionView view, IDataAccessService dataAccessService)
        {
            View = view;
            View.Model = this;
            _dataAccessService = dataAccessService;
        }

        public IPatientSelectionView View { get; }
        public SchdAppointment SelectedAppointment { get; set; }
        public string Command { get; set; }
        public string SearchString { get; set; }

        public IList<Patient> PatientList
        {
            // Nothing is cached: each read calls GetPatients again, so SearchString must be set
            // before the view reads the list, and every read costs a query.
            get { return _dataAccessService.GetPatients(SearchString, Keys.MaxPatientsToReturn); }
        }

        public void OnClose()
        {
        }
    }
}
