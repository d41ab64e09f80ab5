/*
 * Declares the single entry point the module calls to start the prerequisites controller.
 */
namespace ClinSchd.Modules.Prerequisites.Controllers
{
    public interface IPrerequisitesController
    {
        void Run();
    }
}
