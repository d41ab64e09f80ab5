using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.Ribbon.Views
{
  /// <summary>
  /// Interaction logic for WaitTimeV.xaml
  /// </summary>
  public partial class WaitTimeV : BaseDialogView
  {
    public WaitTimeV()
    {
      InitializeComponent();
      // The dialog is its own binding source.
      this.DataContext = this;
    }
  }
}
