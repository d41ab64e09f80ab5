/*
 * Dialog code-behind for reordering clinics. The constructor wraps the given list in a
 * ClinicGroupSortViewModel and makes it the DataContext. On load, the clinic list gets
 * drag-and-drop reordering, its first row is selected, and it receives keyboard focus.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.Navigation.Data;
using ClinSchd.Modules.Navigation.ViewModels;
using Telerik.Windows.Controls;
using WPF.JoshSmith.ServiceProviders.UI;

namespace ClinSchd.Modules.Navigation.Views
{
    /// <inheritdoc cref="BaseDialogView" />
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ClinicGroupSortView
    {
        private ClinicGroupSortViewModel _vm;

        /// <summary>
        /// Creates a new instance of <see cref="ClinicGroupSortView"/>
        /// </summary>
        /// <param name="clinics">Initial list of clinics</param>
        public ClinicGroupSortView(List<ClinicSortItem> clinics)
        {
            InitializeComponent();
            DataContext = new ClinicGroupSortViewModel(clinics);
        }

        /// <summary>
        /// Casts DataContext on first use and caches the result, so a DataContext that is replaced
        /// later is not seen here.
        /// </summary>
        private ClinicGroupSortViewModel VM => _vm ?? (_vm = (ClinicGroupSortViewModel)DataContext);

        private void BaseDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            var dragMgr = new ListViewDragDropManager<ClinicSortItem>(ClinicList);
            ClinicList.SelectedIndex = 0;

            // Focusing the list lets the arrow keys move through the rows right away.
            Keyboard.Focus(ClinicList);
        }
    }
}
