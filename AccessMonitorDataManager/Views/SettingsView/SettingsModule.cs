/*
 * Registers the settings view with the main region when Prism initializes this module, using the
 * view registry passed to its constructor.
 */
using System;
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.ViewModels;
using Unity;
using Prism.Modularity;
using Prism.Regions;

namespace AccessMonitorDataManager.Views.SettingsView
{
    public class SettingsModule : IModule
    {
        private readonly IRegionViewRegistry regionViewRegistry;

        public SettingsModule(IRegionViewRegistry registry)
        {
            // A null registry fails at construction, so Initialize can use the field without
            // checking it.
            if (registry == null)
                throw new ArgumentNullException(nameof(registry), @"[NullGuard] registry is null.");

            regionViewRegistry = registry;
        }

        public void Initialize()
        {
            // SettingsView is added to "MainRegion" when that region is created, without any
            // navigation request.
            regionViewRegistry.RegisterViewWithRegion(Constants.MainRegionName, typeof(SettingsView));
        }
    }
}
