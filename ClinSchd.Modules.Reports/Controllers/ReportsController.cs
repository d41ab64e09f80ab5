/*
 * Fills the shared reports model and then puts its view into the report tab region. Run registers
 * five reports in a fixed order through AddReport. For each one, AddReport resolves a parameters
 * model from the container, gives it a title and a factory delegate, and appends that model's view
 * to the reports list. The delegates capture the data access service, so no report view is
 * constructed until its delegate is invoked.
 */
using System;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Modules.Reports.Reports;
using Microsoft.Practices.Composite.Regions;
using Unity;

namespace ClinSchd.Modules.Reports.Controllers
{
    /// <summary>
    /// Puts the reports view, with one entry per report, into the report tab region. Each report's
    /// screen is built the first time its entry is opened.
    /// </summary>
    public class ReportsController : IReportsController
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private readonly IReportsPresentationModel _reportsPresentationModel;
        private readonly IDataAccessService _dataAccessService;

        public ReportsController(IUnityContainer container, IRegionManager regionManager,
            IReportsPresentationModel reportsPresentationModel, IDataAccessService dataAccessService)
        {
            _container = container;
            _regionManager = regionManager;
            _reportsPresentationModel = reportsPresentationModel;
            _dataAccessService = dataAccessService;
        }

        public void Run()
        {
            AddReport("Audit Report", () => new AuditReportView(_dataAccessService));
            AddReport("Clinic Report", () => new ClinicReportView(_dataAccessService));
            AddReport("Veteran Report", () => new VeteranReportView(_dataAccessService));
            AddReport("Non-Display Patients", () => new NonDisplayPatients(_dataAccessService));
            AddReport("Management Report", () => new EncounterReportDashboardView(_dataAccessService));

            // This runs after every AddReport call, so the view enters the region with its list
            // already filled.
            _regionManager.Regions[RegionNames.ReportTabRegion].Add(_reportsPresentationModel.View);
        }

        private void AddReport(string title, Func<object> createReport)
        {
            // Each call resolves its own model, and the list keeps that model's view. The title
            // and factory set here are what the entry uses later.
            var model = _container.Resolve<IReportParamsPresentationModel>();
            model.Title = title;
            model.CreateReport = createReport;
            _reportsPresentationModel.Reports.Add(model.View);
        }
    }
}
