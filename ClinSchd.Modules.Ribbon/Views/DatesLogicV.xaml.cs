/*
 * Dialog view that is its own binding source; on load it gives its two conditional combo boxes and
 * the And/Or box fixed starting selections by index.
 */
using ClinSchd.Infrastructure.Models;
using System.Windows;

namespace ClinSchd.Modules.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for DatesLogicV.xaml
    /// </summary>
    public partial class DatesLogicV : BaseDialogView
    {
        public DatesLogicV()
        {
            InitializeComponent();

            DataContext = this;
        }

        private void BaseDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            CboConditional1.SelectedIndex = 4;
            AndOr.SelectedIndex = 0;
            CboConditional2.SelectedIndex = 2;
        }
    }
}
