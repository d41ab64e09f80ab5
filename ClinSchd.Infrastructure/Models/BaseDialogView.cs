using System.Windows.Controls;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// Base of the small dialog views hosted in their own window.
    /// </summary>
    public class BaseDialogView : UserControl
    {
        public void SetRenderingMode()
        {
            Keys.SetRenderingMode(this);
        }
    }
}
