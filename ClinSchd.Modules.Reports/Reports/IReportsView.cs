namespace ClinSchd.Modules.Reports.Reports
{
    /// <summary>The view that lists the reports in the report tab region.</summary>
    public interface IReportsView
    {
        object DataContext { get; set; }
    }
}
