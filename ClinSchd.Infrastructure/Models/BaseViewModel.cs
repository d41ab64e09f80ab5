namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// Base of the screens' view models: change notification and cached commands, as the
    /// trace-log library's view models have them.
    /// </summary>
    public class BaseViewModel : TraceLogLibrary.ViewModels.BaseViewModel
    {
    }
}
