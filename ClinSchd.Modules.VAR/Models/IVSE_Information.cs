/*
 * Holds user and facility identity as plain strings, plus the VistA user IEN.
 */
namespace ClinSchd.Modules.VAR.Models
{
    public interface IVSE_Information
    {
        string TELDANO_USER_ID { get; set; } 
        string TELDANO_USER { get; set; }
        string FACILITY_CODE { get; set; }
        string FACILITY_NAME { get; set; }

        string VistAUserIEN { get; set; }

    }
}
