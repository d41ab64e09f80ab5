/*
 * Abstracts the VAOS login window: shown modally under an owner Window, bound to an
 * IVaosLoginPresentationModel, plus ResetCodes and SetFocus.
 */
using System;
using System.Windows;

namespace ClinSchd.Modules.VAR.VAR
{
    public interface IVaosLoginView
    {
        IVaosLoginPresentationModel Model { get; set; }

        Window Owner { get; set; }

        object DataContext { get; set; }

        bool? DialogResult { get; set; }

        event EventHandler Closed;

        bool? ShowDialog();

        void Close();

        void SetFocus();

        void InitializeComponent();

        void ResetCodes();
    }
}
