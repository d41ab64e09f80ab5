using System;
using System.Windows;

namespace ClinSchd.Infrastructure.Behaviors
{
    /// <summary>
    /// This interface gives a function to show a window and to get/set content and owner
    /// </summary>
    public interface IWindow
    {
        /// <summary>
        /// Raised after the window closes, so owners can release the content or view model.
        /// </summary>
        event EventHandler Closed;
        object Content { get; set; }
        /// <summary>
        /// Owner is typed as object so implementations need not expose a WPF Window.
        /// </summary>
        object Owner { get; set; }
        Style Style { get; set; }

        void Show();
        void Close();
    }
}
