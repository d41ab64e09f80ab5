/*
 * Contract between the MRTC cancel/close view and its presentation model. It covers the bound
 * options and collections, the Cancel and Close commands with their can-execute checks,
 * Initialize, which must succeed before the commands are used, and the hooks the view needs.
 */
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.FindAppt.FindAppt;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace ClinSchd.Modules.FindAppt.CancelMRTC
{
    // required interface needed for building a module
    public interface IConfirmCloseMRTCRequestPresentationModel
    {
        ObservableCollection<BookApptPresentationModel> BookedAppointments { get; }
        DelegateCommand<string> CancelCommand { get; }
        bool CanExecuteCancelCommand(string command);
        bool CanExecuteCloseRequestsCommand(string command);
        DelegateCommand<string> CloseRequestsCommand { get; }
        /// <summary>
        /// False after Cancel, and true only after the close flow finishes.
        /// </summary>
        bool DialogResult { get; set; }
        /// <summary>
        /// Safe to call repeatedly; the view calls it while closing.
        /// </summary>
        void CloseBookingStatusView();
        void ExecuteCancelCommand(string command);
        void ExecuteCloseRequestsCommand(string command);
        bool IsRemoveAllAssociationsChecked { get; set; }
        bool IsRemoveAllChecked { get; set; }
        bool IsRemoveOnlyThisChecked { get; set; }
        bool IsRemoveParentChecked { get; set; }
        void OnPropertyChanged(string propertyName);
        Visibility OptionsVisibility { get; }
        event PropertyChangedEventHandler PropertyChanged;
        AppointmentRequest Request { get; }
        IConfirmCloseMRTCRequestView View { get; }
        /// <summary>
        /// Returns false when the launch args name neither an MRTC request nor an appointment with
        /// a parent request.
        /// </summary>
        bool Initialize(LaunchMRTCCancelDialogArgs args);
    }
}
