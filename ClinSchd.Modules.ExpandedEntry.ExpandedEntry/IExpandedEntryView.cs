namespace ClinSchd.Modules.ExpandedEntry.ExpandedEntry
{
    /// <summary>
    /// The expanded entry window as its module sees it; the part ships the window only.
    /// </summary>
    public interface IExpandedEntryView
    {
    }
}
