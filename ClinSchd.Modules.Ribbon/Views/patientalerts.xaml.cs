/*
 * Lists patient alert text one line per entry and records in BDialogResult whether the host window
 * was closed with OK (true) or Cancel (false). PatientAlertInfo must be set before the control
 * loads, because the Loaded handler splits it on Environment.NewLine. An empty string gives one
 * blank entry.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace ClinSchd.Modules.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for PatientAlerts.xaml
    /// </summary>
    public partial class PatientAlerts : UserControl
    {
        public string PatientAlertInfo { get; set; }
        /// <summary>
        /// Stays false (the bool default) if the window is closed without either button.
        /// </summary>
        public bool BDialogResult { get; set; } // set to false for cancel and true for OK

        public PatientAlerts()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.BDialogResult = true;
            Window ParentWindow = Window.GetWindow(this);
            if (ParentWindow != null)
                ParentWindow.Close();
        }

        private void PatientPrompts_Loaded(object sender, RoutedEventArgs e)
        {
            var _ps = new string[] { Environment.NewLine };
            var _list = PatientAlertInfo.Split(_ps, StringSplitOptions.None);
            foreach (string _s in _list)
                LstPatientPrompts.Items.Add(_s);

            ScrollToView();
        }

        /// <summary>
        /// After scrolling to the first line, it blocks for one second, then invokes an empty
        /// delegate at Background priority. Because that call waits until higher-priority
        /// dispatcher work, such as layout and rendering, has run, the list is drawn before the
        /// method returns.
        /// </summary>
        private void ScrollToView()
        {
            if (LstPatientPrompts.Items.Count > 0)
                LstPatientPrompts.ScrollIntoView(LstPatientPrompts.Items[0]);
            System.Threading.Thread.Sleep(1000);
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
    new Action(delegate { }));
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.BDialogResult = false;
            Window ParentWindow = Window.GetWindow(this);
            if (ParentWindow != null)
                ParentWindow.Close();
        }
    }
}
