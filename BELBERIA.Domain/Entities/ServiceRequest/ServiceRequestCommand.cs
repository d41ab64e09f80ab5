namespace BELBERIA.Domain.Entities.ServiceRequest
{
    /// <summary>
    /// Service names as values; ToString gives the name a ServiceRequest is made with.
    /// </summary>
    public enum ServiceRequestCommand
    {
        DetermineMissionActEligibility,
        GetAppointmentRequestMissionActEligibility
    }
}
