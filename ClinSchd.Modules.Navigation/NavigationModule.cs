/*
 * Starts the navigation module: Initialize first registers the navigation types with the shared
 * Unity container, then resolves the navigation controller and calls Run on it. Registration must
 * come first, because the controller is resolved by its interface and would have no mapping
 * otherwise.
 */
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;
using System.Windows;
using Microsoft.Practices.Composite.Regions;
using ClinSchd.Modules.Navigation.Controllers;
using ClinSchd.Modules.Navigation.Group;
using ClinSchd.Modules.Navigation.Services;

namespace ClinSchd.Modules.Navigation
{
    public class NavigationModule : IModule
    {
        private readonly IUnityContainer container;
        public NavigationModule(IUnityContainer container)
        {
            this.container = container;
        }
        public void Initialize()
        {
            RegisterViewsAndServices();
            INavigationController navController = container.Resolve<INavigationController>();
            navController.Run();
        }
        protected void RegisterViewsAndServices()
        {
            // ContainerControlledLifetimeManager keeps one controller per container, so the
            // instance run in Initialize is the one that every later Resolve returns.
            container.RegisterType<INavigationController, NavigationController>(new ContainerControlledLifetimeManager());
            // These two have no lifetime manager, so each resolve builds a new view and a new
            // model.
            container.RegisterType<IGroupView, GroupView>();
            container.RegisterType<IGroupPresentationModel, GroupPresentationModel>();

            container.RegisterType<INavigationService, NavigationService>(new ContainerControlledLifetimeManager());

        }
    }
}
