/*
 * String constants that name the UI regions, so that code referring to a region uses one shared
 * spelling instead of repeating literals.
 */
namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Each value matches its constant's own name, so a mistyped region name written through a
    /// constant fails at compile time and not silently at run time.
    /// </summary>
    public static class RegionNames
    {
        public const string MainToolBarRegion = "MainToolBarRegion";
        public const string RequestQueueRegion = "RequestQueueRegion";
        public const string RibbonRegion = "RibbonRegion";
        public const string NavigatorRegion = "NavigatorRegion";
        public const string NavigatorGroupRegion = "NavigatorGroupRegion";
        public const string ManagementGroupRegion = "ManagementGroupRegion";
        public const string ManagementRegion = "ManagementRegion";
        public const string TaskRegion = "TaskRegion";
        public const string TaskGroupRegion = "TaskGroupRegion";
        public const string PatientSelectionRegion = "PatientSelectionRegion";
        public const string ResourceSelectionRegion = "ResourceSelectionRegion";
        public const string PatientApptGroupRegion = "PatientApptGroupRegion";
        public const string PatientApptRegion = "PatientApptRegion";
        public const string SystemTabRegion = "SystemTabRegion";
        public const string ReportTabRegion = "ReportTabRegion";
        public const string HelpTabRegion = "HelpTabRegion";
    }
}
