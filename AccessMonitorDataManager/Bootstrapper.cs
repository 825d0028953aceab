/*
 * Starts the Prism application on a Unity container. The shell window is resolved from the
 * container; Prism's run sequence does this before InitializeModules, so Shell must not depend on
 * the registrations made there. InitializeModules registers the shared services and view models,
 * hooks module loading to drive the first navigation of the main region, loads the modules and
 * then shows the shell. ConfigureModuleCatalog runs earlier in the same sequence and lists the
 * three modules to load.
 */
using AccessMonitorDataManager.Infrastructure.Core.Interfaces;
using AccessMonitorDataManager.Infrastructure.Core.Interfaces.Dialogs;
using AccessMonitorDataManager.Infrastructure.Core.Logging;
using AccessMonitorDataManager.Infrastructure.DataAccess;
using AccessMonitorDataManager.Infrastructure.DataAccess.Interfaces;
using AccessMonitorDataManager.Controls.Dialogs;
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.ViewModels;
using System.Windows;
using AccessMonitorDataManager.Views.SettingsView;
using CommonServiceLocator;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;
using Prism.Regions;
using Prism.Unity;

namespace AccessMonitorDataManager
{
    public class Bootstrapper : UnityBootstrapper
    {
        protected override DependencyObject CreateShell()
        {
            return Container.Resolve<Shell>();
        }
      
        protected override void InitializeModules()
        {
            // This is the same container the bootstrapper owns, reached through the service
            // locator that the base class configured.
            IUnityContainer container = ServiceLocator.Current.GetInstance<IUnityContainer>();

            // ContainerControlledLifetimeManager gives one shared instance per container, so every
            // resolve of these types, including the view models below, returns the same object and
            // keeps its state.
            container.RegisterType<IDataService, DataProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<INFCProvider, NFCProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<IRFIDCardProvider, RFIDCardProvider>(new ContainerControlledLifetimeManager());
            // PerResolveLifetimeManager gives a new instance per top-level Resolve, shared only
            // within that one object graph.
            container.RegisterType<IFingerprintsParserProvider, FingerprintsParserProvider>(new PerResolveLifetimeManager());
            container.RegisterType<IAuthorizeService, AuthorizeService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISettingsProvider, SettingsProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<IHubsProvider, HubsProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILogger, NLogLogger>(new ContainerControlledLifetimeManager());
            container.RegisterType<SerialPortHelper>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISaveChangesDialog, SaveChangesDialog>(new ContainerControlledLifetimeManager());
            container.RegisterType<AuthorizationViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<SettingsViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<MainViewModel>(new ContainerControlledLifetimeManager());

            IModuleManager manager = container.Resolve<IModuleManager>();
            var regionManager = container.Resolve<IRegionManager>();
            // Resolved once as a singleton, so the handler reads the current IsAuthorized of that
            // shared instance each time a module loads.
            var authorizeService = container.Resolve<IAuthorizeService>();

            // Subscribed before base.InitializeModules, which does the loading, so no load event
            // is missed. When unauthorized, only AuthorizationModule navigates to the
            // authorization view; when authorized, only MainModule navigates to the main view, and
            // SettingsModule never navigates. For example, an unauthorized user loading MainModule
            // gets no navigation.
            manager.LoadModuleCompleted += (s, e) =>
            {
                if (!authorizeService.IsAuthorized)
                {
                    if (e.ModuleInfo.ModuleName == "AuthorizationModule")
                        regionManager.RequestNavigate(Constants.MainRegionName, nameof(Views.AuthorizationView.AuthorizationView));
                }
                else if(e.ModuleInfo.ModuleName == "MainModule")
                {
                    regionManager.RequestNavigate(Constants.MainRegionName, nameof(Views.MainView.MainView));
                }
            };

            base.InitializeModules();

            // The window is set and shown only after the modules have loaded and their navigation
            // has been requested.
            Application.Current.MainWindow = (Window)Shell;
            Application.Current.MainWindow.Show();
        }
       
        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();

            // The cast relies on the base creating a concrete ModuleCatalog.
            var moduleCatalog = (ModuleCatalog)ModuleCatalog;

            // AddModule(Type) names each module after its type, which is the string the
            // LoadModuleCompleted handler compares. Renaming AuthorizationModule or MainModule
            // breaks the first navigation.
            moduleCatalog.AddModule(typeof(Views.AuthorizationView.AuthorizationModule));
            moduleCatalog.AddModule(typeof(SettingsModule));
            moduleCatalog.AddModule(typeof(Views.MainView.MainModule));
        }
    }
}
