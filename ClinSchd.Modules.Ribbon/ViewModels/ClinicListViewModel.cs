/*
 * Backs a clinic or service picker: clinic searches go straight to the injected data access
 * service, while service-specialty searches go through an AppointmentRequest that the constructor
 * builds on that same service.
 */
using System.Collections.Generic;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.Ribbon.ViewModels
{
    public class ClinicListViewModel : AsyncValidatableModel
    {
        private IDataAccessService _dataAccessService;
        public AppointmentRequest AppointmentRequest;
        public bool ConsultUrgencyActivated { get; set; }
        public bool IsPtCSchOnly { get; set; }

        List<ClinicServiceList> _clinicServiceSelectionList;
        public List<ClinicServiceList> ClinicServiceSelectionList
        {
            get
            {
                // The list is created empty on first read, so readers never get null. Setting null
                // makes the next read create a fresh list, and that creation raises no
                // notification.
                if (_clinicServiceSelectionList == null)
                    _clinicServiceSelectionList = new List<ClinicServiceList>();
                return _clinicServiceSelectionList;
            }
            set
            {
                _clinicServiceSelectionList = value;
                NotifyPropertyChanged("ClinicServiceSelectionList");
            }
        }
        public bool IsServiceList { get; set; }
        public IList<Clinic> ClinicSelectionList(string searchText)
        {
            // The search text is passed with an empty second argument, and the service's result is
            // returned as is.
            return _dataAccessService.SearchPtCSchClinics(searchText, "");
        }

        public IList<ServiceSpecialty> ServiceSpecialties(string searchString)
        {
            return AppointmentRequest.GetApptServiceSpecialties(searchString);
        }
        public ClinicListViewModel(IDataAccessService dataAccessService)
        {
            _dataAccessService = dataAccessService;
            // ServiceSpecialties relies on this object, which shares the injected service with
            // ClinicSelectionList.
            AppointmentRequest = new AppointmentRequest(_dataAccessService);
        }
        public bool IsSelected { get; set; }
    }
}
