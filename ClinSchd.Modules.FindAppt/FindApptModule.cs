/*
 * Registers the find-appointment controller, service, presentation models and confirm-close view
 * in the Unity container, then resolves the controller and runs it.
 */
using ClinSchd.Modules.FindAppt.CancelMRTC;
using ClinSchd.Modules.FindAppt.Controllers;
using ClinSchd.Modules.FindAppt.FindAppt;
using ClinSchd.Modules.FindAppt.Services;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;

namespace ClinSchd.Modules.FindAppt
{
    public class FindApptModule : IModule
    {
        private readonly IUnityContainer _container;

        public FindApptModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            // This must run before the resolve below, which depends on the IFindApptController
            // mapping made here.
            RegisterViewsAndServices();
            _container.Resolve<IFindApptController>().Run();
        }

        protected void RegisterViewsAndServices()
        {
            // The controller and service are container-wide singletons, while the presentation
            // models and view below get a new instance on each resolve.
            _container.RegisterType<IFindApptController, FindApptController>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IFindApptService, FindApptService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IFindApptPresentationModel, FindApptPresentationModel>();
            _container.RegisterType<IConfirmCloseMRTCRequestPresentationModel, ConfirmCloseMRTCRequestPresentationModel>();
            _container.RegisterType<IConfirmCloseMRTCRequestView, ConfirmCloseMRTCRequestView>();
        }
    }
}
