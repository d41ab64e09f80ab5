/*
 * Abstracts the request list window. It binds to a concrete VARPresentationModel rather than an
 * interface, and it can be shown modally or hidden. Through it the model can confirm or alert the
 * user, clear sort and filter descriptors, and scroll the selected request into view.
 */
using System;
using System.Windows;

namespace ClinSchd.Modules.VAR.VAR
{
    public interface IVARView
    {
        VARPresentationModel Model { get; set; }

        bool? DialogResult { get; set; }

        event EventHandler Closed;

        bool? ShowDialog();

        void Show();

        object DataContext { get; set; }

        void Close();

        bool ConfirmUser(
            string message, 
            string caption);

        void AlertUser(
            string message,
            string caption);

        void ClearSortFilerDescriptors();

        void ScrollSelectedRequestIntoView();


        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        Window Owner { get; set; }


        void SetFocus();


        Visibility Visibility { get; set; }

        void Hide();



    }
}
