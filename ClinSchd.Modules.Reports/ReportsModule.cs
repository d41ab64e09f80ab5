/*
 * Plugs the reports feature into a composite application. The container is handed in at
 * construction, and Initialize maps the reports controller, views and presentation models to their
 * classes before resolving the controller and calling Run.
 */
using ClinSchd.Infrastructure;
using ClinSchd.Modules.Reports.Controllers;
using ClinSchd.Modules.Reports.Reports;
using Microsoft.Practices.Composite.Modularity;
using Unity;

namespace ClinSchd.Modules.Reports
{
    public class ReportsModule : IModule
    {
        readonly IUnityContainer container;

        public ReportsModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize() 
        {
            RegisterViewsAndServices();

            // Resolve comes after registration because the container can only build these
            // interface types once they are mapped to classes.
            IReportsController c = container.Resolve<IReportsController>();
            c.Run();
        }

        protected void RegisterViewsAndServices()
        {
            container.RegisterType<IReportsController, ReportsController>();

            container.RegisterType<IReportsView, ReportsView>();
            container.RegisterType<IReportsPresentationModel, ReportsPresentationModel>();

            container.RegisterType<IReportParamsPresentationModel, ReportParamsPresentationModel>();
            container.RegisterType<IReportParamsView, ReportParamsView>();
        }
    }
}
