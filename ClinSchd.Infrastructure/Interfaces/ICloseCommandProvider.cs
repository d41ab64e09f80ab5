using System.Windows.Input;

namespace ClinSchd.Infrastructure.Interfaces
{
    public interface ICloseCommandProvider
    {
        ICommand CloseCommand { get; }
        /// <summary>
        /// True while a close is pending, so the view model is not yet torn down.
        /// </summary>
        bool IsClosing { get; } // used for delayed closing of ViewModel
    }
}
