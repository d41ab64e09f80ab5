/*
 * Request types dialog whose only logic is to use itself as its own binding source.
 */
using ClinSchd.Infrastructure.Models;
using System.Windows;
using System.Windows.Controls;

namespace ClinSchd.Modules.Ribbon.Views
{
  /// <summary>
  /// Interaction logic for RequestTypesV.xaml
  /// </summary>
  public partial class RequestTypesV : BaseDialogView
  {
    public RequestTypesV()
    {
      InitializeComponent();
      this.DataContext = this;
    }
  }
}
