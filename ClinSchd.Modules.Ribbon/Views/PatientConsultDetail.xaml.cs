/*
 * Shows a block of consult alert text as one list row per line, and on OK records that OK was
 * pressed and closes the hosting window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using ClinSchd.Infrastructure;

namespace ClinSchd.Modules.Ribbon.Views
{
    /// <summary>
    /// Interaction logic for PatientConsultDetail.xaml
    /// </summary>
    public partial class PatientConsultDetail : UserControl
    {
        public string PatientConsultAlertInfo { get; set; }
        /// <summary>
        /// Only the OK button sets this to true; it stays false if the window is closed another
        /// way.
        /// </summary>
        public bool BDialogResult { get; set; }
        public PatientConsultDetail()
        {
            InitializeComponent();
        }

        private void PatientConsultDetail_OnLoaded(object sender, RoutedEventArgs e)
        {
            Keys.SetRenderingMode(this);
            // Display alert info in popup
            string[] arr = PatientConsultAlertInfo.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            
            foreach (string str in arr)
                LstPatientConsultDetails.Items.Add(str);
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            BDialogResult = true;
            Window window = Window.GetWindow(this);
            window?.Close();
        }

        
    }
}
