/*
 * Window surface used by the model and services: data binding, modal display, closing, and yes/no
 * or informational message boxes.
 */
using ClinSchd.Modules.Prerequisites.Prerequisites;
using System;
using System.Windows;



namespace ClinSchd.Modules.Prerequisites.Prerequisites
{
	public interface IPrerequisitesView
	{
        PrerequisitesPresentationModel Model { get; set; }
        bool? DialogResult { get; set; }
        event EventHandler Closed;
        bool? ShowDialog();
        object DataContext { get; set; }
        void Close();
        bool ConfirmUser(string message, string caption);
        void AlertUser(string message, string caption);
    }
}
