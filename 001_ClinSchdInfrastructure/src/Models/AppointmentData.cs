namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// The values of one appointment being made, edited or viewed in the appointment dialog.
    /// </summary>
    public class AppointmentData
    {
    }
}
