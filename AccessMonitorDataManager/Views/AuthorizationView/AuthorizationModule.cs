/*
 * A Prism module: when the module catalog initializes it, it attaches AuthorizationView to the
 * main region by view discovery. The registry comes from the container, and a null registry is
 * refused at construction.
 */
namespace AccessMonitorDataManager.Views.AuthorizationView
{
    using System;
    using Models;
    using Prism.Modularity;
    using Prism.Regions;

    public class AuthorizationModule : IModule
    {
        private readonly IRegionViewRegistry regionViewRegistry;

        public AuthorizationModule(IRegionViewRegistry registry)
        {
            if (registry == null)
            {
                throw new ArgumentNullException(nameof(registry), "registry is null.");
            }

            regionViewRegistry = registry;
        }

        /// <summary>
        /// Registered first, so AuthorizationView is the view "MainRegion" shows until a navigation.
        /// </summary>
        public void Initialize()
        {
            regionViewRegistry.RegisterViewWithRegion(Constants.MainRegionName, typeof(AuthorizationView));
        }
    }
}
