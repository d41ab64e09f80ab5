/*
 * Abstracts the find-appointment window so callers can show it modally, prompt or alert the user,
 * and drive its combo boxes.
 */
namespace ClinSchd.Modules.FindAppt.FindAppt
{
    using System;
    using System.Collections.Generic;

    public interface IFindApptView
    {
        /// <summary>
        /// Typed as the concrete model class, not its interface.
        /// </summary>
        FindApptPresentationModel Model { get; set; }
        bool? DialogResult { get; set; }
        event EventHandler Closed;
        bool? ShowDialog();

        object DataContext { get; set; }

        bool ConfirmUser(string message, string caption);

        void AlertUser(string message, string caption);

        bool IsMrtc { get; set; }

        bool UpdateDesiredDateComboBox(List<DateTime?> desiredDates);

        void SetCmbClinicsComboBoxOpen(bool openDropDown);
    }
}
