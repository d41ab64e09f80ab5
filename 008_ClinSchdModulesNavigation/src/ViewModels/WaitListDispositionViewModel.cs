using System.Collections.Generic;


namespace ClinSchd.Modules.Navigation.ViewModels
{
    public class WaitListDispositionViewModel
    {

        public IEnumerable<string> WaitListDispositions
        {
            get
            {
                // A read-only wrapper over one fixed list, so callers cannot alter the
                // dispositions offered.
                return waitListDispositions.AsReadOnly();
            }
        }

        public string WaitListDisposition { get; set; }

        public string WaitListIen { get; set; }

        private readonly List<string> waitListDispositions = new List<string> { "DEATH", "REMOVED/NON-VA CARE", "REMOVED/SCHEDULED-ASSIGNED", "REMOVED/VA CONTRACT CARE", "REMOVED/NO LONGER NECESSARY", "ENTERED IN ERROR", "TRANSFERRED", "CHANGED CLINIC" };

        public WaitListDispositionViewModel()
        {


        }

       


    }
}
