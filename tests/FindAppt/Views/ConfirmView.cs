using System.Windows;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.FindAppt.CancelMRTC;

namespace ClinSchd.Tests.FindAppt.Views
{
    /// <summary>
    /// The MRTC close confirmation without its window: ShowDialog answers as the Close button
    /// does, and the view's closings are counted.
    /// </summary>
    public class ConfirmView : IConfirmCloseMRTCRequestView
    {
        public int Closes { get; private set; }
        public void InitializeComponent() { }
        public void Close() { Closes++; }
        public Window Owner { get; set; }
        public bool? ShowDialog() { Model.ExecuteCloseRequestsCommand(null); return null; }
        public IConfirmCloseMRTCRequestPresentationModel Model { get; set; }
    }

    /// <summary>The request queue's MRTC close arguments (they name the owner window, as null).</summary>
    public static class QueueArgs
    {
        public static LaunchMRTCCancelDialogArgs For(AppointmentRequest request, string clause)
        {
            return new LaunchMRTCCancelDialogArgs(request, null, clause, null);
        }
    }
}
