/*
 * Declares two enums that list the patient flag types and the contact attempt types.
 */
namespace ClinSchd.Infrastructure.Models
{
    public enum PatientFlagType
    {
        CatastrophicDisability,
        FugitiveFelon,
        Local,
        National,
        UNKNOWN
    }

    public enum ContactAttemptType
    {
        Call,
        Letter,
        Text,
        SecureMessaging,
        Email,
        NA
    }
}
