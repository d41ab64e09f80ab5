/*
 * Declares a modal confirmation window whose owner, dialog result and bound presentation model
 * callers can set.
 */
namespace ClinSchd.Modules.FindAppt.CancelMRTC
{
    using System.Windows;

    public interface IConfirmCloseMRTCRequestView
    {
        void InitializeComponent();
        void Close();
        Window Owner { get; set; }
        bool? ShowDialog();
        IConfirmCloseMRTCRequestPresentationModel Model { get; set; }
    }
}
