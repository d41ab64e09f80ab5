/*
 * Holds the patient name, DFN and national ID that CCOW context handling stages and commits; the
 * three-argument constructor sets all three, the empty one leaves them null.
 */
namespace ClinSchd.Infrastructure.Models {
    public class CCOWPatientInfo {
        //--property Name ''string''
        public string Name { get; set; }

        //--property DFN ''string''
        public string DFN { get; set; }

        //--property NationalID ''string''
        public string NationalID { get; set; }

        public CCOWPatientInfo() {}

        public CCOWPatientInfo(string name, string dfn, string nationalID) {
            Name = name;
            DFN = dfn;
            NationalID = nationalID;
        }
    }
}
