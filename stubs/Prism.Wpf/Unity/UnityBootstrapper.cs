// Stand-in for Prism's Unity bootstrapper (Prism is served by no registry): builds the module
// catalog and the Unity container, sets CommonServiceLocator's ServiceLocator over the container,
// registers the region manager and the module manager, creates the shell and initializes the
// modules.
using System;
using System.Collections.Generic;
using System.Windows;
using CommonServiceLocator;
using Prism.Modularity;
using Prism.Regions;
using Unity;

namespace Prism.Unity
{
    public abstract class UnityBootstrapper
    {
        public IUnityContainer Container { get; protected set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        protected DependencyObject Shell { get; set; }

        public void Run()
        {
            ModuleCatalog = new ModuleCatalog();
            ConfigureModuleCatalog();

            Container = new UnityContainer();
            Container.RegisterInstance<IModuleManager>(new ModuleManager(ModuleCatalog, Container));

            // One region manager serves both the navigation and the view registrations.
            var regionManager = new RegionManager(Container);
            Container.RegisterInstance<IRegionManager>(regionManager);
            Container.RegisterInstance<IRegionViewRegistry>(regionManager);

            var serviceLocator = new UnityServiceLocatorAdapter(Container);
            ServiceLocator.SetLocatorProvider(() => serviceLocator);

            Shell = CreateShell();
            InitializeModules();
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected virtual void InitializeModules()
        {
            Container.Resolve<IModuleManager>().Run();
        }

        /// <summary>
        /// ServiceLocator over the Unity container.
        /// </summary>
        private class UnityServiceLocatorAdapter : ServiceLocatorImplBase
        {
            private readonly IUnityContainer container;

            public UnityServiceLocatorAdapter(IUnityContainer container)
            {
                this.container = container;
            }

            protected override object DoGetInstance(Type serviceType, string key) => container.Resolve(serviceType, key);

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => container.ResolveAll(serviceType);
        }
    }
}
