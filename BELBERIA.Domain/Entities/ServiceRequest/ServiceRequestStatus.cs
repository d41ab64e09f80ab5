namespace BELBERIA.Domain.Entities.ServiceRequest
{
    /// <summary>
    /// Underlying values 0, 1 and 2 follow declaration order, so inserting a member shifts any
    /// stored numeric value. The other names callers use stand for the same two outcomes.
    /// </summary>
    public enum ServiceRequestStatus
    {
        processing,
        success,
        error,
        Processing = processing,
        Success = success,
        OK = success,
        Completed = success,
        Error = error,
        Fail = error,
        Failed = error
    }
}
