/*
 * Abstracts the disposition dialog window: it can be shown modally under an owner Window, exposes
 * its IDispositionModel and offers a Closed event.
 */
using System;
using System.Windows;

namespace ClinSchd.Modules.VAR.VAR
{
    public interface IDispositionDialogView
    {
        bool? DialogResult { get; set; }

        event EventHandler Closed;

        bool? ShowDialog();

        void Show();

        object DataContext { get; set; }

        void Close();

        void SetFocus();

        void InitializeComponent();

        IDispositionModel Model { get; set; }

        Window Owner { get; set; }

    }
}
