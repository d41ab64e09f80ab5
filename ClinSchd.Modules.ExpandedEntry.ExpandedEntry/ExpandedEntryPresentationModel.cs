namespace ClinSchd.Modules.ExpandedEntry.ExpandedEntry
{
    /// <summary>
    /// The expanded entry window's data context; no caller reads a member of it.
    /// </summary>
    public class ExpandedEntryPresentationModel
    {
    }
}
