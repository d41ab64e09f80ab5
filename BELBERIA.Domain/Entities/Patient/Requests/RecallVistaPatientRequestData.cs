/*
 * Empty request marker for recalling a patient; it holds no fields.
 */
namespace BELBERIA.Domain.Entities.Patient.Requests
{
    public class RecallVistaPatientRequestData
    {
    }
}
