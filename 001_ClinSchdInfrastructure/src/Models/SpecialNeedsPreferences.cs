namespace ClinSchd.Infrastructure.Models
{
    public class SpecialNeedsPreferences
    {
    }
}
