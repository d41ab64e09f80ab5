namespace ClinSchd.Infrastructure.Interfaces
{
    /// <summary>
    /// Service of the ribbon module, registered as a single instance by RibbonModule.
    /// </summary>
    public interface IRibbonService
    {
    }
}
