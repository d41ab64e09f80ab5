/*
 * Browser view model with only an empty constructor and no state.
 */
namespace ClinSchd.Modules.Navigation.ViewModels
{
    public class ReqMngmtBrowserViewModel
    {
        public ReqMngmtBrowserViewModel()
        {
        }
    }
}
