using System;

namespace ClinSchd.Modules.Reports.Reports
{
    public interface IReportParamsPresentationModel
    {
        IReportParamsView View { get; }

        string Title { get; set; }

        /// <summary>Builds the report's screen; called once, when the report is first opened.</summary>
        Func<object> CreateReport { get; set; }

        /// <summary>The report's screen, built on first use.</summary>
        object Report { get; }
    }
}
