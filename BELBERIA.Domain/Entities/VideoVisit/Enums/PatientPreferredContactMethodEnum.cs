/*
 * Contact choices whose values follow declaration order: Email is 0, Phone 1 and Both 2.
 */
namespace BELBERIA.Domain.Entities.VideoVisit.Enums
{
    public enum PatientPreferredContactMethodEnum
    {
        Email,
        Phone,
        Both
    }
}
