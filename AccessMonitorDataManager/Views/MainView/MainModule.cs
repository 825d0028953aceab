/*
 * A Prism module whose Initialize registers the MainView type with the region named by
 * Constants.MainRegionName, so that region shows the view.
 */
namespace AccessMonitorDataManager.Views.MainView
{
    using System;
    using Models;
    using Prism.Modularity;
    using Prism.Regions;

    public class MainModule : IModule
    {
        private readonly IRegionViewRegistry regionViewRegistry;

        /// <summary>
        /// Rejecting a null registry here lets Initialize use the field without checking it.
        /// </summary>
        public MainModule(IRegionViewRegistry registry)
        {
            if (registry == null)
            {
                throw new ArgumentNullException(nameof(registry), "registry is null.");
            }

            regionViewRegistry = registry;
        }

        public void Initialize()
        {
            regionViewRegistry.RegisterViewWithRegion(Constants.MainRegionName, typeof(MainView));
        }
    }
}
