/*
 * Settable holder for a process request's type, appointment request, title, owner and resource;
 * ProcessRequestPresentationModel looks up the resource by ResourceID first, else by ResourceName.
 */
using ClinSchd.Modules.VAR.ProcessRequest;
using TELDANO_VAR_Service;

namespace ClinSchd.Modules.VAR.Models
{
    public class ProcessRequestModel : IProcessRequestModel
    {
        public ProcessTypes ProcessType { get; set; }
        public APPOINTMENT_REQUEST Request { get; set; }

        public string ProcessTitle { get; set; }
        public object Owner { get; set; }
        public string ResourceName { get; set; }
        public string ResourceID { get; set; }
    }
}
