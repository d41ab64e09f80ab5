/*
 * Supplies the request types a ribbon view can choose from, built lazily on first read with
 * contents that depend on the consult flag, and announced through INotifyPropertyChanged in the
 * same way as a list passed to the setter.
 */
using System.ComponentModel;
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.Ribbon.ViewModels
{
    public class RequestTypeListViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Read only while the list is being built, so changing it later has no effect until the
        /// list is set to null and read again.
        /// </summary>
        public bool ConsultUrgencyActivated { get; set; }

        private IList<RequestType> _requestSelectionList;
        public IList<RequestType> RequestSelectionList
        {
            get
            {
                if (_requestSelectionList == null)
                {
                    _requestSelectionList = new List<RequestType>();
                    RequestType appointmentUrgencey = new RequestType() { IsSelected = false, RequestName = "APPOINTMENT" };
                    // With the flag false the list becomes APPOINTMENT, CONSULT, PtCSch in that
                    // order; with it true, it holds only CONSULT.
                    if (!ConsultUrgencyActivated) _requestSelectionList.Add(appointmentUrgencey);
                    RequestType consultUrgency = new RequestType() { IsSelected = false, RequestName = "CONSULT" };
                    _requestSelectionList.Add(consultUrgency);
                    RequestType preCardiacSchedulingUrgency = new RequestType() { IsSelected = false, RequestName = "PtCSch" };
                    if (!ConsultUrgencyActivated) _requestSelectionList.Add(preCardiacSchedulingUrgency);
                    // Fires during the first get, so bound views hear of the list even though
                    // nothing was assigned.
                    OnPropertyChanged(nameof(RequestSelectionList));
                }
                return _requestSelectionList;
            }
            set
            {
                _requestSelectionList = value;
                OnPropertyChanged(nameof(RequestSelectionList));
            }
        }

        public bool IsSelected { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }
        public void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
