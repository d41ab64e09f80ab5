namespace ClinSchd.Modules.ExpandedEntry.ExpandedEntry
{
    /// <summary>
    /// The expanded entry window's data context; the part ships no model, so it holds nothing yet.
    /// </summary>
    public class ExpandedEntryPresentationModel
    {
    }
}
