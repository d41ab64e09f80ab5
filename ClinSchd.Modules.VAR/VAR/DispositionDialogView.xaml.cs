/*
 * Hosts the disposition choice: its DataContext is the IDispositionModel, the rendering mode is
 * set once it has loaded, and SetFocus starts the keyboard on Cancel.
 */
using System.Windows;
using ClinSchd.Infrastructure;

namespace ClinSchd.Modules.VAR.VAR
{
    public partial class DispositionDialogView : Window, IDispositionDialogView
    {
        public DispositionDialogView()
        {
            InitializeComponent();
            Loaded += (sender, e) => Keys.SetRenderingMode(this);
        }

        public IDispositionModel Model
        {
            get => DataContext as IDispositionModel;
            set => DataContext = value;
        }

        public void SetFocus()
        {
            CancelButton.Focus();
        }
    }
}
