using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Infrastructure.TraceLogLibrary.Classes;
using ClinSchd.Modules.DataAccess.Services;
using ClinSchd.Modules.FindAppt;
using ClinSchd.Modules.Navigation;
using ClinSchd.Modules.Prerequisites;
using ClinSchd.Modules.Reports;
using ClinSchd.Modules.Ribbon;
using ClinSchd.Modules.Ribbon.Schedule;
using ClinSchd.Modules.VAR;
using ClinSchd.Modules.VAR.Controllers;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Unity.Lifetime;

namespace ClinSchd.Shell
{
    /// <summary>
    /// Starts the program: the container with the shared services, the sign-on, the shell window
    /// with its regions, then the modules.
    /// </summary>
    public class Bootstrapper
    {
        public IUnityContainer Container { get; } = new UnityContainer();

        public void ConfigureContainer()
        {
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDataAccessService, DataAccessService>(new ContainerControlledLifetimeManager());
        }

        public void Run()
        {
            ConfigureContainer();
            if (!SignOn())
            {
                Application.Current.Shutdown();
                return;
            }

            var shell = new Shell();
            RegionManager.SetRegionManager(shell, Container.Resolve<IRegionManager>());
            Keys.MainWindow = shell;
            Application.Current.MainWindow = shell;
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            shell.Show();
            TraceLogBase.AttachToSystemMenu(new WindowInteropHelper(shell).Handle);

            InitializeModules();
        }

        /// <summary>
        /// Each module in the build, resolved and initialised; then the VAR module's button goes
        /// into the ribbon.
        /// </summary>
        public void InitializeModules()
        {
            Container.Resolve<PrerequisitesModule>().Initialize();
            Container.Resolve<ReportsModule>().Initialize();
            Container.Resolve<VARModule>().Initialize();
            Container.Resolve<NavigationModule>().Initialize();
            Container.Resolve<FindApptModule>().Initialize();
            Container.Resolve<RibbonModule>().Initialize();
            Container.Resolve<ISchedulePresentationModel>().View.InjectVARButton(((VARController)Container.Resolve<IVARController>()).ButtonView);
        }

        /// <summary>
        /// Asks for the access and verify codes until the server accepts them; a refusal shows the
        /// server's message, and cancelling a prompt ends the program.
        /// </summary>
        private static bool SignOn()
        {
            while (true)
            {
                string accessCode = string.Empty;
                string verifyCode = string.Empty;
                if (!Keys.PromptUser("Sign On", "Access Code:", ref accessCode)
                    || !Keys.PromptUser("Sign On", "Verify Code:", ref verifyCode))
                    return false;

                string error;
                if (SignOn(accessCode, verifyCode, out error))
                    return true;
                Keys.AlertUser(null, error, "Sign On");
            }
        }

        /// <summary>
        /// Signs on through the data layer; on success the user's DUZ and name go to Keys.
        /// </summary>
        public static bool SignOn(string accessCode, string verifyCode, out string error)
        {
            var repository = OVIDDataTableRepository.Instance;
            if (!repository.LoginUser(accessCode, verifyCode, out error))
                return false;

            Keys.LoggedInUserIen = repository.UserID;
            Keys.LoggedInUser = repository.CallVistaRpcString(Keys.RpcCalls.GetVariableValue,
                new List<string> { "$P($G(^VA(200,DUZ,0)),U)" });
            return true;
        }
    }
}
