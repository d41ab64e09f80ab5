using System.Windows;

namespace BELBERIA.Presentation.VideoVisit.Views
{
    /// <summary>
    /// This would be essential part of shared source base
    /// application. This would help application or data service
    /// provider to display pertinent status information to be displayed
    /// on the screen from the client view.
    /// Making this view shared can help reduce overall client status display
    /// messages on the screen
    /// </summary>
    public partial class TELDANOPleaseWaitWindow : Window
    {

        public TELDANOPleaseWaitWindow()
        {
            // The XAML sets CenterOwner, so the window is centered only if the caller assigns
            // Owner before showing it.
            InitializeComponent();
        }
    }
}
