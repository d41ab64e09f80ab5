/*
 * Reads a nested reply in which the outer object's "BlockAndMove" key holds the inner object, and
 * that object's "NewAppointmentIEN" lands in AppointmentId. Both levels derive from
 * JsonErrorAbstract.
 */
using Newtonsoft.Json;
using BELBERIA.Domain.Entities.Abstracts;

namespace BELBERIA.Domain.Entities.Appointment.Responses
{
    [JsonObject("BlockAndMove")]
    public class BlockAndMoveResponseData : JsonErrorAbstract
    {
        [JsonProperty("NewAppointmentIEN")]
        public string AppointmentId { get; set; }
    }

    public class BlockAndMoveResponseDataBase : JsonErrorAbstract
    {
        [JsonProperty("BlockAndMove")]
        public BlockAndMoveResponseData BlockAndMoveResponse { get; set; }
    }
}
