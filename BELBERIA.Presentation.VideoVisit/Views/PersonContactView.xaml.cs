/*
 * Dialog that builds its own PersonContactViewModel as data context, makes the given window its
 * owner, and moves keyboard focus to the FirstName field on load.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BELBERIA.Presentation.VideoVisit.ViewModels;
using BELBERIA.Presentation.VideoVisit.Views;


namespace BELBERIA.Presentation.VideoVisit.Views
{
    /// <summary>
    /// Interaction logic for PersonContactView.xaml
    /// </summary>
    public partial class PersonContactView : Window
    {
        public PersonContactView(Window owner)
        {
            this.InitializeComponent();

            this.DataContext = new PersonContactViewModel();
            this.Owner = owner;
        }

        private void PersonContactView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set here rather than in the constructor, because the element cannot take
            // focus before the window is loaded.
            this.FirstName.Focus();
        }
    }

}
