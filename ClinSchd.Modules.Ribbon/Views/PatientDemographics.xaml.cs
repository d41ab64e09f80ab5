/*
 * Shows patient alert text as list rows, after a flag-count row when there are flags and a blank
 * row, then scrolls to the first row; OK records the choice and closes the hosting window.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using ClinSchd.Infrastructure;


namespace ClinSchd.Modules.Ribbon.Views
{

    /// <summary>
    /// Interaction logic for PatientDemographics.xaml
    /// </summary>
    public partial class PatientDemographics : UserControl
    {
        public string PatientAlertInfo { get; set; }
        public bool BDialogResult { get; set; }
        /// <summary>
        /// Only a positive count adds the total row; with zero the list still starts with the blank
        /// row.
        /// </summary>
        public int TotalFlags { get; set; }

        public PatientDemographics()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            BDialogResult = true;
            Window window = Window.GetWindow(this);
            window?.Close();
            
        }

        private void PatientPrompts_Loaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
            // Display alert info in popup
            string[] arr = PatientAlertInfo.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            // For example, TotalFlags 3 and text with one newline give four rows: the total, a
            // blank, and the two text lines.
            if (TotalFlags > 0)
                LstPatientPrompts.Items.Add("Total Flags = " + TotalFlags.ToString());
            LstPatientPrompts.Items.Add("");
                            
            foreach (string str in arr)
                LstPatientPrompts.Items.Add(str);

            ScrollToView();
            
        }

        private void ScrollToView()
        {
            // Scroll to top of list 
            if (LstPatientPrompts.Items.Count > 0)
                LstPatientPrompts.ScrollIntoView(LstPatientPrompts.Items[0]);
            
            Thread.Sleep(1000);
            // Invoking an empty action at Background priority returns only after work queued at
            // higher priorities, such as layout and rendering, has been processed.
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
            }));
        }
    }
    
}
