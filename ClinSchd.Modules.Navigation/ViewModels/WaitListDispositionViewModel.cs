/*
 * Holds the fixed list of wait-list dispositions for a picker and closes one wait-list request
 * through the SDEC WLCLOSE remote procedure. Callers set WaitListIen and WaitListDisposition
 * before they call CloseWaitListRequest.
 */
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;


namespace ClinSchd.Modules.Navigation.ViewModels
{
    public class WaitListDispositionViewModel
    {

        /// <summary>
        /// Returns a read-only wrapper over the list, so bound controls cannot add or remove
        /// dispositions.
        /// </summary>
        public IEnumerable<string> WaitListDispositions
        {
            get
            {
                return waitListDispositions.AsReadOnly();
            }
        }

        public string WaitListDisposition { get; set; }

        public string WaitListIen { get; set; }

        private readonly List<string> waitListDispositions = new List<string> { "DEATH", "REMOVED/NON-VA CARE", "REMOVED/SCHEDULED-ASSIGNED", "REMOVED/VA CONTRACT CARE", "REMOVED/NO LONGER NECESSARY", "ENTERED IN ERROR", "TRANSFERRED", "CHANGED CLINIC" };

        private OVIDDataTableRepository _adt;

        public WaitListDispositionViewModel()
        {


        }

        /// <summary>
        /// Closes the wait-list request WaitListIen with the disposition WaitListDisposition.
        /// </summary>
        public void CloseWaitListRequest()
        {
            _adt = OVIDDataTableRepository.Instance;

            // The remote procedure reads its parameters by position: the request IEN comes first,
            // then the disposition text.
            var parameters = new List<string> {WaitListIen, WaitListDisposition};
            _adt.callOVIDRPC("SDEC WLCLOSE", parameters);
        }

       


    }
}
