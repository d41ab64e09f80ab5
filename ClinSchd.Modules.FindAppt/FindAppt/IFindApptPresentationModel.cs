/*
 * Describes the state that a find-appointment view binds to: the request being built, its view,
 * validation feedback, and the chosen resources and dates.
 */
namespace ClinSchd.Modules.FindAppt.FindAppt
{
    using System.Collections.Generic;
    using ClinSchd.Infrastructure.Models;

    public interface IFindApptPresentationModel
    {
        AppointmentRequest AppointmentRequest { get; set; }
        IFindApptView View { get; set; }
        ValidationMessage ValidationMessage { get; set; }
        IList<SchdResource> SelectedResourceList { get; set; }
        IList<string> SelectedDates { get; set; }
        void OnClose();
    }
}
