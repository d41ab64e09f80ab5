/*
 * Plain data holder that pairs a clinic's display name with its IEN string.
 */
namespace ClinSchd.Modules.Navigation.Data
{
    public class ClinicSortItem
    {
        public string Name
        {
            get;
            set;
        }

        public string IEN
        {
            get;
            set;
        }
    }
}
