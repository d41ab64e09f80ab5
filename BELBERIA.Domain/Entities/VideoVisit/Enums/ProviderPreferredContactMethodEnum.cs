/*
 * Values follow declaration order, so default value 0 is SecondaryEmail, not None.
 */
namespace BELBERIA.Domain.Entities.VideoVisit.Enums
{
    public enum ProviderPreferredContactMethodEnum
    {
        SecondaryEmail,
        Phone,
        Both,
        None
    }
}
