/*
 * Loads and exposes a request's prerequisites for binding. Setting AppointmentRequest fetches a
 * caret-delimited string from the data access service, splits it into Prerequisites, and raises
 * change notifications for both properties. The constructor attaches itself to the injected view
 * as its model and resets ValidationMessage to a valid, empty state.
 */
using ClinSchd.Modules.Prerequisites.Services;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;
using Microsoft.Practices.Composite.Events;
using ClinSchd.Infrastructure.Interfaces;
using System.Linq;

namespace ClinSchd.Modules.Prerequisites.Prerequisites
{
    public class PrerequisitesPresentationModel : IPrerequisitesPresentationModel, INotifyPropertyChanged
    {
		private readonly IPrerequisitesService _PrerequisitesService;

        public readonly IDataAccessService _DataAccessService;
        public readonly IEventAggregator _EventAggregator;


        public PrerequisitesPresentationModel
            (IPrerequisitesView view, IPrerequisitesService PrerequisitesService, IDataAccessService dataAccessService, IEventAggregator eventAggregator)
        {
            _EventAggregator = eventAggregator;
			_PrerequisitesService = PrerequisitesService;
            _DataAccessService = dataAccessService;
            View = view;
            // Through PrerequisitesView this sets the view's DataContext to this model.
            View.Model = this;
            // Created before InitialErrorMessage, which writes into it.
            ValidationMessage = new ValidationMessage();
            InitialErrorMessage();
        }
        private List<string> prerequisites;
        public List<string> Prerequisites
        {
            get { return prerequisites; }

            set
            {
                // Reference comparison: the same list instance raises no notification, but a new
                // list with equal contents does.
                if (value == prerequisites) return;
                prerequisites = value;
                OnPropertyChanged("Prerequisites");
            }
        }
        private AppointmentRequest appointmentRequest;
        public AppointmentRequest AppointmentRequest
        {
            get { return appointmentRequest; }

            set
            {
                // Reassigning the same request object skips the server call.
                if (value == appointmentRequest)
                    return;
                appointmentRequest = value;
                // The list is set before the AppointmentRequest notification, so its listeners
                // already see the new list; value must be non-null because its ApptRequestIen is
                // read.
                Prerequisites = getPrerequisites(value.ApptRequestIen.ToString());
                OnPropertyChanged("AppointmentRequest");
            }
        }
        private List<string> getPrerequisites(String reqIen)
        {
            List<string> prerequisites = new List<string>();
                // For example "A^B" gives ["A","B"]; Split always returns at least one element, so
                // an empty reply gives [""], which the check below turns into null.
                var items = _DataAccessService.GetPrerequisites(reqIen).Split('^');
                foreach (var item in items) prerequisites.Add(item);
                if (prerequisites.Count == 1)
                    if (string.IsNullOrEmpty(prerequisites.First())) 
                        prerequisites = null;
            return prerequisites;
        }
        public IPrerequisitesView View { get; }
        public ValidationMessage ValidationMessage { get; set; }

        public void InitialErrorMessage()
        {
            ValidationMessage.IsValid = true;
            ValidationMessage.Title = string.Empty;
            ValidationMessage.Message = string.Empty;
        }
        public void OnClose()
        {
            View.Close();
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
