using ClinSchd.Infrastructure.Models;
using System;
using System.Windows;

namespace ClinSchd.Modules.VAR.VAR
{
    /// <summary>
    /// Window surface of the request detail view, through which the detail model drives the view.
    /// </summary>
    public interface IVARDetailView
    {
        bool? DialogResult { get; set; }

        event EventHandler Closed;

        bool? ShowDialog();

        void Show();

        object DataContext { get; set; }

        void Close();

        void SetFocus();

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        IAppointmentRequestItemPresentationModel Model { get; set; }


        Visibility Visibility { get; }



        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        Window Owner { get; set; }


        /// <summary>
        /// Hide keeps the window object alive, while Close ends it.
        /// </summary>
        void Hide();


        void AlertUser(
            string message, 
            string caption);


        bool ConfirmUser(
            string message,
            string caption
            );


        void InitializeComponent();


        /// <summary>
        /// Lets callers check which request the open view shows without going through Model.
        /// </summary>
        string AppointmentRequestID { get; }
    }
}
