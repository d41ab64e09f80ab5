/*
 * Hosts the encounter report dashboard. The constructor builds its view model from the data access
 * service and from the view itself, so the view model can close the window and call Refresh while
 * it shows and hides its wait indicator. Alt-key shortcuts arrive through PreviewKeyUp and move
 * keyboard focus to the submit and close buttons and to the three filter combo boxes.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Regions;
using Unity;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ClinSchd.Modules.Reports.Reports
{
    /// <summary>
    /// Interaction logic for EncounterReportDashboardView.xaml
    /// </summary>
    public partial class EncounterReportDashboardView
    {
        public EncounterReportDashboardViewModel ViewModel
        {
            // Null until the constructor sets DataContext, and null again if DataContext is
            // replaced with an object of another type.
            get { return DataContext as EncounterReportDashboardViewModel; }
        }

        public EncounterReportDashboardView(IDataAccessService dataAccessService)
        {
            InitializeComponent();
            DataContext = new EncounterReportDashboardViewModel(dataAccessService, this);
        }

        public void CloseWindow()
        {
            // Window.GetWindow returns null when the control is not hosted in a window, so closing
            // is then skipped.
            Window window = Window.GetWindow(this);
            if (window != null)
                window.Close();
        }

        public void Refresh()
        {
            // Synchronously runs an empty delegate at Send, the highest dispatcher priority; the
            // view model calls this after changing its wait and filter bindings.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate { }));
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ClinSchd.Infrastructure.Keys.SetRenderingMode(this);
        }

        private void HoKeyHandler(Key k)
        {
            // Only Alt on its own counts: Alt+Shift and Ctrl+Alt leave focus unchanged, as do all
            // keys other than S, C, T, D and R.
            if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                switch (k)
                {
                    case Key.S:
                        Keyboard.Focus(BtnSubmit);
                        break;
                    case Key.C:
                        Keyboard.Focus(BtnClose);
                        break;
                    case Key.T:
                        Keyboard.Focus(CmbBxReportType);
                        break;
                    case Key.D:
                        Keyboard.Focus(CmbBxDateAgg);
                        break;
                    case Key.R:
                        Keyboard.Focus(CmbBxDateRange);
                        break;
                }
            }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the pressed key in SystemKey, so
            // that key is unwrapped before the letters are matched.
            Key k = e.Key == Key.System ? e.SystemKey : e.Key;
            HoKeyHandler(k);
        }
    }
}
