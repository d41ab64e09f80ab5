/*
 * Yes/No/Both dialog whose only logic is to use itself as its own binding source.
 */
using ClinSchd.Infrastructure.Models;
using System.Windows;
using System.Windows.Controls;

namespace ClinSchd.Modules.Ribbon.Views
{
  /// <summary>
  /// Interaction logic for YesNoBothV.xaml
  /// </summary>
  public partial class YesNoBothV : BaseDialogView
  {
    public YesNoBothV()
    {
      InitializeComponent();
      this.DataContext = this;
    }

  }
}
