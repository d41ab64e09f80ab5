namespace BELBERIA.Presentation.Infrastructure.Resources
{
    /// <summary>
    /// Holds the message window's severities; callers import it with "using static".
    /// </summary>
    public static class TELDANOMessageWindowSeverityEnum
    {
        public enum ErrorSeverity
        {
            Error,
            Information,
            Warning,
            Question
        }
    }
}
