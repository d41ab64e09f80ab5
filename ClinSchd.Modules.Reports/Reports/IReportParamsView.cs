namespace ClinSchd.Modules.Reports.Reports
{
    /// <summary>One report: its title, and its screen with the report's fields once opened.</summary>
    public interface IReportParamsView
    {
        object DataContext { get; set; }
    }
}
