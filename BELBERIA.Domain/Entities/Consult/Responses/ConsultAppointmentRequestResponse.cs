/*
 * Holds consult appointment fields with no JSON attributes. Each upper-case property name,
 * underscores included, is itself the key the serializer binds, so renaming a property changes
 * which key fills it. Every value is a string, so no parsing happens on read.
 */
namespace BELBERIA.Domain.Entities.Consult.Responses
{
    public class ConsultAppointmentRequestResponse
    {
        public string CONSULTIEN { get; set; }
        public string REQTYPE { get; set; }
        public string ORIGDT { get; set; }
        public string TO_SERVICE { get; set; }
        public string CLINIEN { get; set; }
        public string CLINNAME { get; set; }
        public string DATE_OF_REQUEST { get; set; }
        public string PRIO { get; set; }
        public string PROVIEN { get; set; }
        public string PROVNAME { get; set; }
        public string SERVICE_RENDERED_AS { get; set; }
        public string STOP { get; set; }
        public string PRHBLOC { get; set; }
        public string EARLIEST { get; set; }
        public string CPHONE { get; set; }
        public string CLET { get; set; }
        public string COVID_PRIORITY { get; set; }
    }
}
