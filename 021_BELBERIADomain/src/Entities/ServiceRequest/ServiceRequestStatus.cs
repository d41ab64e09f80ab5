namespace BELBERIA.Domain.Entities.ServiceRequest
{
    /// <summary>
    /// Underlying values 0, 1 and 2 follow declaration order, so inserting a member shifts any
    /// stored numeric value.
    /// </summary>
    public enum ServiceRequestStatus
    {
        processing,
        success,
        error
    }
}
