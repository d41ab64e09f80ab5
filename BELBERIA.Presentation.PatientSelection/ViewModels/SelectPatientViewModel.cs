using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using BELBERIA.Domain.Entities.Patient;
using BELBERIA.Domain.Entities.Patient.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using BELBERIA.Presentation.Infrastructure.MVVM;

namespace BELBERIA.Presentation.PatientSelection.ViewModels
{
    /// <summary>
    /// Searches the records service by patient name and hands the chosen patient to
    /// SelectItemCallback.
    /// </summary>
    public class SelectPatientViewModel : SearchViewModelBase<VistaPatientSelection>
    {
        private readonly int _maxPatientsToReturn;

        // Counts searches started so that only the latest one updates the view.
        private int _searchVersion;

        public SelectPatientViewModel(Window selectPatientWindow, Action<VistaPatientSelection> selectItemCallback) : base(selectPatientWindow)
        {
            SelectItemCallback = selectItemCallback;

            // A missing setting gives null, which Convert.ToInt32 turns into 0; a non-numeric
            // value throws here.
            _maxPatientsToReturn = Convert.ToInt32(ConfigurationManager.AppSettings["MaxPatientsToReturn"]);
       }

        // override this to add whatever happens when an item is selected
        public override void SelectItemMethod(object selectItemWindow)
        {
            // The callback always gets a patient: an empty VistaPatientSelection stands in when
            // nothing is selected.
            SelectItemCallback?.Invoke(SelectedItem ?? new VistaPatientSelection());
            ((Window)selectItemWindow).Close();
        }

        // when the user types search the server for matching criteria and update the view
        protected override async void FilterItems()
        {
            // The search runs off the UI thread. The length check uses SearchString as it is once
            // the search completes, so results appear only when it has at least
            // TriggerSearchLength characters.
            var searchVersion = ++_searchVersion;
            var vistaPatientSelectionResponse = await Task.Run(() => { return _SearchVistaPatients(string.Empty); });
            if (searchVersion != _searchVersion)
            {
                return;
            }
            if (SearchString.Length >= TriggerSearchLength)
            {
                FilteredItems = vistaPatientSelectionResponse?.VistaPatientSelections ?? new List<VistaPatientSelection>();
                // Selects the first match, or null when there are no matches.
                SelectedItem = FilteredItems?.FirstOrDefault();
            }
        }

        private VistaPatientSelectionResponse _SearchVistaPatients(string lastSub)
        {
            // SearchString is read when the request is built, on the background thread.
            var requestData = new SearchVistaPatientsRequestData(SearchString, _maxPatientsToReturn, lastSub);
            var vistaPatientSelectionResponse = (VistaPatientSelectionResponse)new ServiceRequestHandler()
                .ProcessRequest(new ServiceRequest("SearchVistaPatients", requestData)).ResponseObject;

            return vistaPatientSelectionResponse;
        }

        // the number of characters to search before starting search
        protected override int TriggerSearchLength => 3;

        // when the selection window is first displayed search for the patient we last searched for
        // and place that patient name in the search box and get the patient we need to select
        protected override void SearchLastItem()
        {
            var requestData = new RecallVistaPatientRequestData();
            var response = new ServiceRequestHandler().ProcessRequest(new ServiceRequest("RecallVistaPatient", requestData));

            // Any status but Fail counts as success; a null response object leaves the search box
            // empty.
            if (response.Status != ServiceRequestStatus.Fail)
            {
                SearchString = ((VistaPatientKeys)response.ResponseObject)?.Name ?? string.Empty;
            }
        }

        // when just one patient matches the selector text, we select without the operator having to
        // pick the patient from a dropdown
        protected override void SelectOnlyFilteredItem(Window selectItemWindow)
        {
            // Expects exactly one item; First() throws if FilteredItems is empty.
            SelectedItem = FilteredItems.First();
            SelectItemCallback?.Invoke(SelectedItem ?? new VistaPatientSelection());
            selectItemWindow.Close();
        }

        // calls back to the code to accept the entered patient
        public Action<VistaPatientSelection> SelectItemCallback { get; set; }
    }
}
