/*
 * Settable user and facility fields for IVSE_Information, with a VistAUserIEN that never reads
 * back null or empty.
 */
namespace ClinSchd.Modules.VAR.Models
{
    public class TELDANO_Information : IVSE_Information
    {
        public string TELDANO_USER_ID { get; set; }
        public string TELDANO_USER { get; set; }
        public string FACILITY_CODE { get; set; }
        public string FACILITY_NAME { get; set; }
        public string VistAUserIEN
        {
            get => _vistAUserIEN;
            // Null or empty input falls back to "xxxxx", the same value the backing field starts
            // with.
            set => _vistAUserIEN = string.IsNullOrEmpty(value) ? "xxxxx" : value;
        }
        private string _vistAUserIEN = "xxxxx";
    }
}
