/*
 * Holds search text, a row limit and a LastSub value, none of them validated. LastSub shares its
 * name with the field on each VistaPatientSelection row.
 */
namespace BELBERIA.Domain.Entities.Patient.Requests
{
    public class SearchVistaPatientsRequestData
    {
        public string SearchString { get; set; }
        public int MaxRows { get; set; }
        public string LastSub { get; set; }

        public SearchVistaPatientsRequestData(string searchString, int maxRows, string lastSub)
        {
            SearchString = searchString;
            MaxRows = maxRows;
            LastSub = lastSub;
        }
    }
}
