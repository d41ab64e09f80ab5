/*
 * Sets up the ribbon module under the composite application framework. Initialize first registers
 * the ribbon's controller, schedule and patient queue views, schedule presentation model and
 * ribbon service with the shared Unity container. It then resolves the controller and runs it.
 * Registration has to come first, because resolving an interface that has no mapping fails.
 */
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Modules.DataAccess.Services;
using ClinSchd.Modules.Ribbon.Controllers;
using ClinSchd.Modules.Ribbon.Services;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;
using ClinSchd.Modules.Ribbon.Schedule;
using ClinSchd.Modules.Ribbon.Views;
using ClinSchd.Modules.Ribbon.ViewModels;

namespace ClinSchd.Modules.Ribbon
{
    public class RibbonModule : IModule
    {
        private readonly IUnityContainer container;
        public RibbonModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            RegisterViewsAndServices();

            // Because the controller is registered as a singleton, this is the same instance that
            // any later resolve of IRibbonController returns.
            var controller = container.Resolve<IRibbonController>();
            controller.Run();
        }

        protected void RegisterViewsAndServices()
        {
            // The controller, the schedule model (shared by the ribbon and the queue) and the
            // ribbon service are registered with a container-controlled lifetime, so every
            // resolve returns the same single instance.
            container.RegisterType<IRibbonController, RibbonController>(new ContainerControlledLifetimeManager());
            // The views are registered without a lifetime manager, so each resolve builds a new
            // view instance.
            container.RegisterType<IScheduleView, ScheduleView>();
            container.RegisterType<IPatientQueueView, PatientQueueView>();
            container.RegisterType<ISchedulePresentationModel, SchedulePresentationModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IRibbonService, RibbonService>(new ContainerControlledLifetimeManager());

            container.RegisterType<RequestManagement, RequestManagement>();
            container.RegisterType<RequestManagement>();
        }
    }
}
