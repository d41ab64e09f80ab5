/*
 * Gives access to the patient-selection window, including its model, a nullable DialogResult,
 * modal display, closing and a Closed event, so IPatientSelectionService can drive it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ClinSchd.Modules.PatientSelection.PatientSelection
{
    public interface IPatientSelectionView
    {
        PatientSelectionPresentationModel Model { get; set; }
        Nullable<bool> DialogResult { get; set; }

        event EventHandler Closed;
        Nullable<bool> ShowDialog();
        Object DataContext { get; set; }
        void Close();
    }
}
