/*
 * Ribbon controller contract with one parameterless, void Run entry point.
 */
namespace ClinSchd.Modules.Ribbon.Controllers
{
	public interface IRibbonController
	{
		void Run();
	}
}
