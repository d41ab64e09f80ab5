/*
 * Holds the request list window's state: the collection of item models, the selected one and a
 * count caption. Selecting a row enables RequestSelectedCommand, which publishes the selected item
 * on VAR_LaunchRequestDetailsDialog for its subscriber to open. Nothing here fills the list;
 * callers set MobileRequestList.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.Events;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace ClinSchd.Modules.VAR.VAR
{
    /// <summary>
    /// The request list window: the facility's veteran requests; choosing one opens its details
    /// (VAR_LaunchRequestDetailsDialog).
    /// </summary>
    public class VARPresentationModel : IVARPresentationModel, INotifyPropertyChanged
    {
        private readonly IEventAggregator _eventAggregator;
        private ObservableCollection<AppointmentRequestItemPresentationModel> _mobileRequestList =
            new ObservableCollection<AppointmentRequestItemPresentationModel>();
        private AppointmentRequestItemPresentationModel _selectedMobileRequest;

        public VARPresentationModel(IVARView view, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            View = view;
            View.Model = this;
            ValidationMessage = new ValidationMessage { IsValid = true, Title = string.Empty, Message = string.Empty };
            CloseCommand = new DelegateCommand<string>(command => View.Close(), command => true);
            // Enabled only while a row is selected.
            RequestSelectedCommand = new DelegateCommand<string>(ExecuteRequestSelectedCommand, command => SelectedMobileRequest != null);
        }

        public IVARView View { get; }

        public ValidationMessage ValidationMessage { get; set; }

        public DelegateCommand<string> CloseCommand { get; }

        public DelegateCommand<string> RequestSelectedCommand { get; }

        public ObservableCollection<AppointmentRequestItemPresentationModel> MobileRequestList
        {
            get => _mobileRequestList;
            set
            {
                _mobileRequestList = value;
                OnPropertyChanged("MobileRequestList");
                // The caption is derived from the list, so replacing the list announces both.
                OnPropertyChanged("VARRequestCountDisplay");
            }
        }

        public AppointmentRequestItemPresentationModel SelectedMobileRequest
        {
            get => _selectedMobileRequest;
            set
            {
                _selectedMobileRequest = value;
                OnPropertyChanged("SelectedMobileRequest");
                // Without this the command would keep its old enabled state, since DelegateCommand
                // doesn't re-query on its own.
                RequestSelectedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Three items give "3 Veteran Requests"; a null list gives "0 Veteran Requests".
        /// </summary>
        public string VARRequestCountDisplay => (MobileRequestList?.Count ?? 0) + " Veteran Requests";

        private void ExecuteRequestSelectedCommand(string command)
        {
            // Publishes the selected item model itself, not a copy.
            _eventAggregator.GetEvent<VAR_LaunchRequestDetailsDialog>().Publish(SelectedMobileRequest);
        }

        public void OnClose()
        {
            View.Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
