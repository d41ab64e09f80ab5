using ClinSchd.Infrastructure;

namespace ClinSchd.Modules.PatientAppt.Helpers
{
    /// <summary>
    /// The Keys.Methods checks the appointment dialog calls on strings.
    /// </summary>
    public static class StringExtensions
    {
        public static bool IsNumeric(this string text)
        {
            return Keys.Methods.IsNumeric(text);
        }

        public static bool IsApptOrVet(this string requestType)
        {
            return Keys.Methods.IsApptOrVet(requestType);
        }
    }
}
