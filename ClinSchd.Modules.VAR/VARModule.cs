/*
 * Sets up the request module in two steps. First it maps its interfaces in the shared Unity
 * container: six services as one instance per container, and ten views and models as a new
 * instance per resolve. Then it resolves the controller and runs it.
 */
using ClinSchd.Modules.VAR.Controllers;
using ClinSchd.Modules.VAR.Models;
using ClinSchd.Modules.VAR.ProcessRequest;
using ClinSchd.Modules.VAR.Rest;
using ClinSchd.Modules.VAR.Services;
using ClinSchd.Modules.VAR.VAR;
using ClinSchd.Modules.VAR.VARButton;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;

namespace ClinSchd.Modules.VAR
{
    /// <summary>
    /// Veteran appointment requests: registers the module's views and services and starts its
    /// controller, which makes the ribbon's button.
    /// </summary>
    public class VARModule : IModule
    {
        private readonly IUnityContainer _container;
        private IVARController _controller;

        public VARModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            // Registration has to come first, because resolving IVARController before its mapping
            // exists would fail.
            RegisterViewsAndServices();
            // The controller is container-controlled, so any later Resolve of IVARController
            // returns this same instance. That includes the bootstrapper's call that fetches its
            // ButtonView.
            _controller = _container.Resolve<IVARController>();
            _controller.Run();
        }

        protected void RegisterViewsAndServices()
        {
            // One sign-on, one set of known requests and one heartbeat for the whole module.
            _container.RegisterType<IVARController, VARController>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IRestClient, RestClient>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IVaosRestApiClient, VaosRestApiClient>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IVSE_Information, TELDANO_Information>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IVARWebServiceAPIService, VARWebServiceAPIService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IVARService, VARService>(new ContainerControlledLifetimeManager());

            // These have no lifetime manager, so every Resolve builds a fresh view or model.
            _container.RegisterType<IVARButtonView, VARButtonView>();
            _container.RegisterType<IVARButtonPresentationModel, VARButtonPresentationModel>();
            _container.RegisterType<IVARView, VARView>();
            _container.RegisterType<IVARDetailView, VARDetailView>();
            _container.RegisterType<IVaosLoginView, VaosLoginView>();
            _container.RegisterType<IVaosLoginPresentationModel, VaosLoginPresentationModel>();
            _container.RegisterType<IDispositionDialogView, DispositionDialogView>();
            _container.RegisterType<IDispositionModel, DispositionModel>();
            _container.RegisterType<IProcessRequestView, ProcessRequestView>();
            _container.RegisterType<IProcessRequestPresentationModel, ProcessRequestPresentationModel>();
        }
    }
}
