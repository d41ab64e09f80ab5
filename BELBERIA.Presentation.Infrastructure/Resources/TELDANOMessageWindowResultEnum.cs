namespace BELBERIA.Presentation.Infrastructure.Resources
{
    /// <summary>
    /// Imported with "using static" next to the other message window holders; the window's answer
    /// itself is the bool DisplayDialog returns.
    /// </summary>
    public static class TELDANOMessageWindowResultEnum
    {
    }
}
