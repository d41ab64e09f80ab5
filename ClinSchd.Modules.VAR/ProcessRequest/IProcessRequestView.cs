/*
 * Abstracts the request-processing window so its model can show it modally or not, read
 * DialogResult, ask yes/no questions, raise alerts and open the resource drop-down.
 */
using System;
using System.Windows.Controls;

namespace ClinSchd.Modules.VAR.ProcessRequest
{
    public interface IProcessRequestView
    {
        IProcessRequestPresentationModel Model { get; set; }

        bool? DialogResult { get; set; }

        event EventHandler Closed;

        bool? ShowDialog();

        void Show();

        object DataContext { get; set; }

        void Close();

        /// <summary>
        /// Returns the user's answer as a bool.
        /// </summary>
        bool ConfirmUser(string message, string caption);

        void AlertUser(string message, string caption);

        void SetResourceComboBoxOpen(bool openDropDown);
    }
}
