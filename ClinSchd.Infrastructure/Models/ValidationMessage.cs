/*
 * Carries a validation result: a pass/fail flag with a title and message.
 */
namespace ClinSchd.Infrastructure.Models
{
    public class ValidationMessage
    {
        public bool IsValid { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }

        public ValidationMessage()
        { }
    }
}
