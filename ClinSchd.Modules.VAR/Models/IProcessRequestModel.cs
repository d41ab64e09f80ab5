/*
 * Carries a request being processed: its ProcessTypes outcome, the APPOINTMENT_REQUEST, a title,
 * an untyped Owner and the resource's name and ID.
 */
using ClinSchd.Modules.VAR.ProcessRequest;
using System.Windows;
using TELDANO_VAR_Service;

namespace ClinSchd.Modules.VAR.Models
{
    public interface IProcessRequestModel
    {
        ProcessTypes ProcessType { get; set; }
        APPOINTMENT_REQUEST Request { get; set; }
        string ProcessTitle { get; set; }
        object Owner { get; set; }
        string ResourceName { get; set; }
        string ResourceID { get; set; }
    }
}
