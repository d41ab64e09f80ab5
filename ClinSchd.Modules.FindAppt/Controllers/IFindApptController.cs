/*
 * Declares a controller that holds the find-appointment presentation model, starts it, and runs
 * the cancel confirmation.
 */
namespace ClinSchd.Modules.FindAppt.Controllers
{
    using ClinSchd.Modules.FindAppt.CancelMRTC;
    using FindAppt;

    public interface IFindApptController
    {
        IFindApptPresentationModel Model { get; set; }
        void Run();
        bool RunMRTCCancel(IConfirmCloseMRTCRequestPresentationModel model);
    }
}
