using System;
using System.Windows;
using BELBERIA.Presentation.VideoVisit.ViewModels;

namespace BELBERIA.Presentation.VideoVisit.Views
{
    /// <summary>
    /// Interaction logic for MakeVideoVisitAppointment.xaml
    /// </summary>
    public partial class MakeVideoVisitAppointment : Window
    {
        /// <summary>
        /// This View is the interacton point between the staff user and the UI for a video visit.  It has two forms.
        /// 
        /// 1. The staff user must initiate the video visit by either electing to add the visit in the scheduling grid or
        /// editing the video visit.
        /// 
        /// 2. Once a video visit has been created, a flag on the patient's appointment appears (a camera) and now the staff user
        /// can resend the visit notice on the same window including the launch and cancellation buttons that exist on this window
        /// on the makeVAappointment and modifyVAappointment or can edit the appointment shown at the patient's appointment row, 
        /// which does not require the user for validation.
        /// </summary>
        /// <param name="patientIen">The ien of the patient which exist in patient.dat</param>
        /// <param name="clinicIen">The Ien of the clinic where the appointment exist.</param>
        /// <param name="appointmentDateTime">A string representation of the future appointment.</param>
        /// <param name="duration">An integer for the number of minutes of the appointment.</param>
        /// <param name="owner">The Window initiating the options to make a video visit or edit the appointment </param>
        /// <param name="clinicName">The clinic name</param>
        /// <param name="isEdit">A boolean value used to determine if the form has been populated</param>
        /// <param name="editId">The editId of the specific appointment</param>
        /// <param name="oldVideoVisit">The original videovisit to be compared against if this is an edit</param>
        public MakeVideoVisitAppointment(string patientIen, string clinicIen, DateTime appointmentDateTime, string duration,
            Window owner, bool isEdit = false, string editId = "", Domain.Entities.VideoVisit.VideoVisit oldVideoVisit = null, string clinicName = "")
        {
            InitializeComponent();
            // Set before the window is shown, because the XAML uses CenterOwner and only centers
            // on an owner that is already assigned.
            Owner = owner;
            // Built after InitializeComponent and handed this window, so the view model gets a
            // window whose named controls already exist.
            DataContext = new MakeVideoVisitAppointmentViewModel(patientIen, clinicIen, appointmentDateTime, duration, this, isEdit, editId, oldVideoVisit, clinicName);
        }

        /// <summary>
        /// Leaves DataContext empty, so Model must be assigned before the window renders. Otherwise
        /// the ContentRendered handler dereferences a null Model.
        /// </summary>
        public MakeVideoVisitAppointment()
        {
            InitializeComponent();
        }

        public MakeVideoVisitAppointmentViewModel Model
        {
            // Yields null when DataContext holds any other type.
            get { return DataContext as MakeVideoVisitAppointmentViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// this method will display notices to the user if there are missing or incomplete information so they can update
        /// the missing information for the video visit.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MakeVideoVisitAppointment_OnContentRendered(object sender, EventArgs e)
        {
            // ContentRendered fires once, after the first render, so these notices appear over a
            // visible form. They run in order: missing ICN, then populated fields, then clinic
            // time zone.
            Model.AlertUserOfMissingICNCommand.Execute(this);
            Model.AlertUserOfPopulatedFieldsCommand.Execute(this);
            Model.AlertUserOfMissingClinicTimeZoneCommand.Execute(this);
        }

        /// <summary>
        /// The chosen preference is already in the model (the combo box's binding), so the view
        /// model re-reads it and shows or hides the contact fields that go with it.
        /// </summary>
        private void PreferredContact_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Model?.PreferredContactChanged.Execute(this);
        }
    }
}
