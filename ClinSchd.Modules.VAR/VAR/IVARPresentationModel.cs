/*
 * Declares the view model for the request list window. It owns an IVARView and holds request items
 * in an ObservableCollection, so bindings see additions and removals. It also tracks the selected
 * item, offers close and request-selected commands, and exposes a count display string.
 */
using ClinSchd.Infrastructure;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Collections.ObjectModel;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.VAR.VAR
{
    public interface IVARPresentationModel
    {
        IVARView View { get; }
        ValidationMessage ValidationMessage { get; set; }
        DelegateCommand<string> CloseCommand { get; }
        DelegateCommand<string> RequestSelectedCommand { get; }
        ObservableCollection<AppointmentRequestItemPresentationModel> MobileRequestList { get; set; }
        AppointmentRequestItemPresentationModel SelectedMobileRequest { get; set; }

        /// <summary>
        /// Gets the vAR request count display.
        /// </summary>
        /// <value>
        /// The vAR request count display.
        /// </value>
        string VARRequestCountDisplay { get; }

        void OnClose();
    }
}
