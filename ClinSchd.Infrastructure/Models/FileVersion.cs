using System;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// Pairs a file name with its version string; both start null.
    /// </summary>
    public class FileVersion
    {
        public string File { get; set; }
        public string Version { get; set; }
    }
}
