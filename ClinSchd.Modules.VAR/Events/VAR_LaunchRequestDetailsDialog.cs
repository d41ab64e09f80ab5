/*
 * Internal Composite Presentation event carrying an appointment request item presentation model.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace ClinSchd.Modules.VAR.Events
{
    internal class VAR_LaunchRequestDetailsDialog : CompositePresentationEvent<VAR.IAppointmentRequestItemPresentationModel> { }

}
