/*
 * Contract for a navigation controller that is started by one Run call.
 */
namespace ClinSchd.Modules.Navigation.Controllers
{
    public interface INavigationController
    {
        void Run();
    }
}
