using Newtonsoft.Json;

namespace BELBERIA.Domain.Entities.PtCSchAppointment
{
    /// <summary>
    /// One recall (patient-scheduling appointment) record; the replies list them under "Recall".
    /// </summary>
    [JsonObject("Recall")]
    public class VistaPtCSchAppointmentInfo
    {
    }
}
