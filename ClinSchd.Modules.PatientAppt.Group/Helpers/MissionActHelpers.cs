using System;
using System.Linq;
using System.Windows.Threading;
using BELBERIA.Domain.Entities.AppointmentRequest.Responses;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Presentation.Infrastructure.Resources;
using BELBERIA.Presentation.Infrastructure.Views;

namespace ClinSchd.Modules.PatientAppt.Helpers
{
    public static class MissionActHelpers
    {
        /// <summary>
        /// Tells the user, once the UI is idle, what the MISSION Act eligibility check found.
        /// </summary>
        public static void HandleMissionActResponse(IServiceResponse serviceResponse, Dispatcher dispatcher)
        {
            bool isError;
            var message = MissionActMessage(serviceResponse, out isError);
            if (message == null) return;

            dispatcher.BeginInvoke(new Action(() =>
            {
                TELDANOMessageWindow.DisplayDialog(
                    isError ? TELDANOMessageWindowSeverityEnum.ErrorSeverity.Error : TELDANOMessageWindowSeverityEnum.ErrorSeverity.Information,
                    isError ? "Get Mission Act Eligibility Error" : "Mission Act Eligibility", message);
            }), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// The text to show for the response: the service's error messages (isError), or for an
        /// eligible patient (a non-zero code) the server's message followed by the open slots it
        /// lists. Null when the patient is not eligible and there is nothing to show.
        /// </summary>
        public static string MissionActMessage(IServiceResponse serviceResponse, out bool isError)
        {
            isError = serviceResponse.Status == ServiceRequestStatus.Error;
            if (isError) return string.Join("\n", serviceResponse.Messages);

            var response = serviceResponse.ResponseObject as DetermineMissionActEligibilityResponse;
            var eligibility = response?.MissionActEligibility;
            if (eligibility == null || eligibility.Code == 0) return null;

            var availabilities = (response.MissionActAvailabilities ?? Enumerable.Empty<MissionActAvailability>())
                .Select(a => a.ClinicName + ": " + a.AvailableSlots + " open slot(s) " + a.AppointmentStart + " - " + a.AppointmentEnd);
            return string.Join("\n", new[] { eligibility.Message }.Concat(availabilities));
        }
    }
}
