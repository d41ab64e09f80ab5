/*
 * Outcomes for closing a request; Undefined is zero, the enum's default value.
 */
namespace ClinSchd.Modules.VAR.VAR
{
    public enum DispositionResult
    {
        Undefined=0,
        ScheduleAssigned,
        SpecialityNotAvailable,
        CancelledAtVeteranRequest,
        UnableToReachVeteran,
        Other
    }
}
