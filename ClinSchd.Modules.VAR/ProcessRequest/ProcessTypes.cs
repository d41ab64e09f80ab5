/*
 * The two outcomes a processed request can have: booked or not booked.
 */
namespace ClinSchd.Modules.VAR.ProcessRequest
{
    public enum ProcessTypes
    {
        Booked,
        NotBooked
    }
}
