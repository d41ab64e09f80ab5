namespace BELBERIA.Presentation.Infrastructure.Resources
{
    /// <summary>
    /// Holds the message window's button sets; callers import it with "using static". Ok, OK and
    /// OKOnly all show one OK button, YesNo and YESNO the Yes and No buttons.
    /// </summary>
    public static class TELDANOMessageWindowDisplayEnum
    {
        public enum TELDANOMessageType
        {
            Ok,
            OK,
            OKOnly,
            Close,
            YesNo,
            YESNO,
            OKCancel,
            RetryCancelMessage
        }
    }
}
