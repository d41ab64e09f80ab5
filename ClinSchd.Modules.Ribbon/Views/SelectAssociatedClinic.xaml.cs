/*
 * Shows a list of associated clinics, bound through the control's own properties, and closes the
 * host window as soon as the user picks one, leaving the choice in SelectedClinic.
 */
using ClinSchd.Infrastructure.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace ClinSchd.Modules.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for SelectAssociatedClinic.xaml
    /// </summary>
    public partial class SelectAssociatedClinic : UserControl
    {
        public SelectAssociatedClinic()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        public List<Clinic> AssociatedClinics { get; set; }
        public Clinic SelectedClinic { get; set; }
        private void AssociatedClinics_Change(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is kept, and an item that is not a Clinic yields
            // null.
            SelectedClinic = e.AddedItems[0] as Clinic;
            Window window = Window.GetWindow(this);
            window?.Close();
        }
    }
}
