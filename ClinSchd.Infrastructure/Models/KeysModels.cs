namespace ClinSchd.Infrastructure.Models
{
    public class SlotsAvailable
    {
    }

    public class ServerPrinter
    {
    }

    public class RPMSClinic
    {
    }

    /// <summary>An appointment length choice: its position in the list and its minutes.</summary>
    public class TimeScaleModel
    {
        public TimeScaleModel(int index, string minutes)
        {
            Index = index;
            Minutes = minutes;
        }

        public int Index { get; private set; }
        public string Minutes { get; private set; }
    }
}
