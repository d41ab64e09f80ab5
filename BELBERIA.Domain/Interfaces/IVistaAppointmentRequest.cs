/*
 * Holds the provider, clinic, originating user and contact-history fields of a VistA appointment
 * request, all as strings. Counts such as NumberOfCalls and the last-letter date are text as well,
 * so any arithmetic or date comparison needs parsing first.
 */
namespace BELBERIA.Domain.Interfaces
{
    public interface IVistaAppointmentRequest
    {
        string ProviderIen { get; set; }
        string ProviderName { get; set; }
        string ClinicIen { get; set; }
        string ClinicName { get; set; }
        string DateOfLastLetterSent { get; set; }
        string NumberOfCalls { get; set; }
        string NumberOfEmails { get; set; }
        string NumberOfTexts { get; set; }
        string NumberOfMessages { get; set; }
        string OriginatingUserName { get; set; }
        string OriginatingUserId { get; set; }
        string InstitutionE { get; set; }
    }
}
