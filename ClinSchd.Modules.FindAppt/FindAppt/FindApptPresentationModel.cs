using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.FindAppt.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Windows;

namespace ClinSchd.Modules.FindAppt.FindAppt
{
    /// <summary>
    /// The find-appointment screen: the clinics chosen for the search (prohibited clinics are
    /// refused), the open slots found in them on the chosen dates and times of day, and the
    /// booking of the slots the user picked. An MRTC parent's series is shown in the booking
    /// status window.
    /// </summary>
    public class FindApptPresentationModel : IFindApptPresentationModel, INotifyPropertyChanged
    {
        private AppointmentRequest _appointmentRequest;
        private IList<Clinic> _clinics = new List<Clinic>();
        private BookingStatusView _bookingStatusView;

        public FindApptPresentationModel(IDataAccessService dataAccessService, IEventAggregator eventAggregator)
        {
            DataAccessService = dataAccessService;
            EventAggregator = eventAggregator;
            SearchCommand = new DelegateCommand<string>(command => Search());
            BookCommand = new DelegateCommand<string>(command => Book());
            SpecialInstructionsCommand = new DelegateCommand<string>(ExecuteSpecialInstructionsCommand);
        }

        public IDataAccessService DataAccessService { get; private set; }

        public IEventAggregator EventAggregator { get; private set; }

        public IFindApptView View { get; set; }

        public AppointmentRequest AppointmentRequest
        {
            get { return _appointmentRequest; }
            set { _appointmentRequest = value; OnPropertyChanged("AppointmentRequest"); }
        }

        public ValidationMessage ValidationMessage { get; set; }

        public IList<SchdResource> SelectedResourceList { get; set; } = new List<SchdResource>();

        public IList<string> SelectedDates { get; set; } = new List<string>();

        /// <summary>The clinics matching the text typed into the clinic box.</summary>
        public IList<Clinic> Clinics
        {
            get { return _clinics; }
            private set { _clinics = value; OnPropertyChanged("Clinics"); }
        }

        /// <summary>Choosing a clinic in the clinic box adds it to the search.</summary>
        public Clinic SelectedClinic
        {
            get { return null; }
            set { if (value != null) AddClinic(value); }
        }

        public ObservableCollection<FindAppointmentResult> FindAppointmentResult { get; } = new ObservableCollection<FindAppointmentResult>();

        /// <summary>The booking status window's rows: the series' entries and the bookings made.</summary>
        public ObservableCollection<BookApptPresentationModel> BookedAppointments { get; private set; } = new ObservableCollection<BookApptPresentationModel>();

        public bool IsAMChecked { get; set; }
        public bool IsPMChecked { get; set; }
        public bool IsBothChecked { get; set; }
        public bool IsMonChecked { get; set; }
        public bool IsTueChecked { get; set; }
        public bool IsWedChecked { get; set; }
        public bool IsThuChecked { get; set; }
        public bool IsFriChecked { get; set; }
        public bool IsSatChecked { get; set; }

        public DelegateCommand<string> SearchCommand { get; private set; }

        public DelegateCommand<string> BookCommand { get; private set; }

        public DelegateCommand<string> SpecialInstructionsCommand { get; private set; }

        public void ClinicsStringChanged(string searchText)
        {
            Clinics = DataAccessService.SearchPtCSchClinics(searchText);
            View.SetCmbClinicsComboBoxOpen(Clinics.Count > 0);
        }

        /// <summary>
        /// Adds the clinic's resource to the search. A clinic the user may not schedule in is
        /// refused with a message, and false is returned.
        /// </summary>
        public bool AddClinic(Clinic clinic)
        {
            if (DataAccessService.IsProhibitedClinic(clinic.ClinicName, clinic.HospitalLocationId, false))
            {
                ValidationMessage = new ValidationMessage
                {
                    IsValid = false,
                    Title = "Prohibited Clinic",
                    Message = "You are not allowed to schedule in the prohibited clinic " + clinic.ClinicName + "."
                };
                View.AlertUser(ValidationMessage.Message, ValidationMessage.Title);
                return false;
            }

            var resource = clinic.ParentResource;
            if (resource == null)
                return false;
            if (SelectedResourceList.All(r => r.RESOURCEID != resource.RESOURCEID))
                SelectedResourceList.Add(resource);
            return true;
        }

        /// <summary>
        /// Lists the open slots of every chosen resource on the chosen dates (the request's desired
        /// date when none is chosen), keeping the times of day and weekdays asked for.
        /// </summary>
        public void Search()
        {
            FindAppointmentResult.Clear();

            var dates = SelectedDates.Select(Convert.ToDateTime).Select(date => date.Date).ToList();
            if (dates.Count == 0)
                dates.Add((AppointmentRequest?.DesiredApptDate ?? DateTime.Today).Date);

            foreach (var resource in SelectedResourceList)
            {
                foreach (var slot in DataAccessService.GetAppointmentSlots(resource.RESOURCEID, dates.Min(), dates.Max()))
                {
                    if (slot.HasSlotsAvailable && dates.Contains(slot.StartTime.Date) && IsWantedTime(slot))
                        FindAppointmentResult.Add(new FindAppointmentResult(resource, slot));
                }
            }

            ValidationMessage = new ValidationMessage { IsValid = FindAppointmentResult.Count > 0 };
            if (!ValidationMessage.IsValid)
            {
                ValidationMessage.Title = "Find Appointment";
                ValidationMessage.Message = "No availability was found for the chosen clinics and dates.";
                View.AlertUser(ValidationMessage.Message, ValidationMessage.Title);
            }
        }

        /// <summary>
        /// Morning or afternoon only when just one of them is asked for; the weekdays only when
        /// any is asked for.
        /// </summary>
        private bool IsWantedTime(CSlot slot)
        {
            if (IsAMChecked != IsPMChecked && !IsBothChecked && (IsAMChecked ? !slot.IsAMSlot : !slot.IsPMSlot))
                return false;

            var days = new Dictionary<DayOfWeek, bool>
            {
                { DayOfWeek.Monday, IsMonChecked }, { DayOfWeek.Tuesday, IsTueChecked }, { DayOfWeek.Wednesday, IsWedChecked },
                { DayOfWeek.Thursday, IsThuChecked }, { DayOfWeek.Friday, IsFriChecked }, { DayOfWeek.Saturday, IsSatChecked }
            };
            bool wanted;
            return !days.Values.Any(day => day) || (days.TryGetValue(slot.StartTime.DayOfWeek, out wanted) && wanted);
        }

        /// <summary>
        /// Books the request's patient into each slot picked; each booking becomes a row of the
        /// booking status grid with the booked appointment, or the server's message when refused.
        /// </summary>
        public void Book()
        {
            foreach (var result in FindAppointmentResult.Where(r => r.Book).ToList())
            {
                var appointment = new AppointmentData
                {
                    AppointmentCommand = "New Appointment", PatientId = AppointmentRequest.Patient.IEN, StartTime = result.StartTime,
                    Duration = ((int)(result.EndTime - result.StartTime).TotalMinutes).ToString()
                };
                string error;
                var appointmentId = DataAccessService.AddAppointment(appointment, result.Resource.RESOURCEID,
                    Keys.AppointmentRequestTypeCode(AppointmentRequest.AppointmentRequestType) + "|" + AppointmentRequest.ApptRequestIen, string.Empty, out error);

                var booking = FindApptService.CreateBookingRecord(BookedAppointments, result.StartTime);
                booking.Request = AppointmentRequest;
                if (string.IsNullOrEmpty(error))
                {
                    booking.Appointment = DataAccessService.GetAppointmentByAppointmentID(appointmentId);
                    booking.CancelStatus = "Appointment Booked";
                    FindAppointmentResult.Remove(result);
                }
                else
                {
                    booking.CancelStatus = error;
                    View.AlertUser(error, "Book Appointment");
                }
            }

            EventAggregator.GetEvent<RefreshCurrentScheduleEvent>().Publish(string.Empty);
            EventAggregator.GetEvent<UpdateFutureAppointmentsEvent>().Publish(null);
        }

        private void ExecuteSpecialInstructionsCommand(string command)
        {
            var clinic = AppointmentRequest?.Clinic;
            if (clinic != null && !string.IsNullOrEmpty(clinic.SpecialInstructions))
                View.AlertUser(clinic.SpecialInstructions, "Special Instructions");
        }

        /// <summary>For an MRTC parent, shows its series in the booking status window.</summary>
        public void BookingStatusView_Show()
        {
            if (AppointmentRequest == null || !AppointmentRequest.IsMRTCParent)
                return;

            BookedAppointments = FindApptService.LoadMRTCChildRequests(DataAccessService, AppointmentRequest);
            _bookingStatusView = new BookingStatusView
            {
                Owner = Keys.MainWindow,
                DataContext = this,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            _bookingStatusView.Show();
        }

        public void OnClose()
        {
            if (_bookingStatusView != null)
            {
                _bookingStatusView.Close();
                _bookingStatusView = null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
