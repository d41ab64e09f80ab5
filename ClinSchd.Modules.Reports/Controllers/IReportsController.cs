namespace ClinSchd.Modules.Reports.Controllers
{
    public interface IReportsController
    {
        /// <summary>
        /// Places the reports in the report tab region; the module calls it once during
        /// initialization.
        /// </summary>
        void Run();
    }
}
