// Stand-in for Prism's region manager (Prism is served by no registry). A region is a
// ContentControl marked with the RegionName attached property; its Content is the view shown.
// Views are made through the container once, when both the region and the registration exist.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using Unity;

[assembly: System.Windows.Markup.XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]

namespace Prism.Regions
{
    public interface IRegionManager
    {
        void RequestNavigate(string regionName, Uri source);

        void RequestNavigate(string regionName, string source);
    }

    public interface IRegionViewRegistry
    {
        void RegisterViewWithRegion(string regionName, Type viewType);
    }

    public class RegionManager : IRegionManager, IRegionViewRegistry
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName",
            typeof(string),
            typeof(RegionManager),
            new PropertyMetadata(null, OnRegionNameChanged));

        private readonly IUnityContainer container;
        private readonly Dictionary<string, Region> regions = new Dictionary<string, Region>();
        private readonly List<KeyValuePair<string, Type>> registrations = new List<KeyValuePair<string, Type>>();

        public RegionManager(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            this.container = container;
        }

        public static string GetRegionName(DependencyObject element) => (string)element.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject element, string value) => element.SetValue(RegionNameProperty, value);

        public void RegisterViewWithRegion(string regionName, Type viewType)
        {
            registrations.Add(new KeyValuePair<string, Type>(regionName, viewType));

            if (regions.TryGetValue(regionName, out Region region))
            {
                region.AddView(container.Resolve(viewType));
            }
        }

        public void RequestNavigate(string regionName, string source)
        {
            RequestNavigate(regionName, new Uri(source, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Shows the region's view whose type name is the source; throws when the region or the view
        /// is unknown.
        /// </summary>
        public void RequestNavigate(string regionName, Uri source)
        {
            if (!regions.TryGetValue(regionName, out Region region))
            {
                throw new InvalidOperationException($"Region '{regionName}' does not exist.");
            }

            region.Navigate(source);
        }

        /// <summary>
        /// The element marked in XAML becomes a region of the region manager of the service locator.
        /// </summary>
        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var regionManager = (RegionManager)ServiceLocator.Current.GetInstance<IRegionManager>();
            regionManager.AddRegion((string)e.NewValue, (ContentControl)d);
        }

        private void AddRegion(string regionName, ContentControl host)
        {
            var region = new Region(host);
            regions[regionName] = region;

            foreach (var registration in registrations.Where(r => r.Key == regionName))
            {
                region.AddView(container.Resolve(registration.Value));
            }
        }

        private class Region
        {
            private readonly ContentControl host;
            private readonly List<object> views = new List<object>();
            private readonly RegionNavigationService navigationService = new RegionNavigationService();

            public Region(ContentControl host)
            {
                this.host = host;
            }

            /// <summary>
            /// The first view added to a region that shows none is shown, and counts as the
            /// journal's current entry.
            /// </summary>
            public void AddView(object view)
            {
                views.Add(view);

                if (host.Content == null)
                {
                    host.Content = view;
                    navigationService.Journal.CurrentEntry = new RegionNavigationJournalEntry(new Uri(view.GetType().Name, UriKind.Relative));
                }
            }

            public void Navigate(Uri source)
            {
                object view = views.FirstOrDefault(v => v.GetType().Name == source.OriginalString);

                if (view == null)
                {
                    throw new InvalidOperationException($"No view named '{source.OriginalString}' is registered with the region.");
                }

                host.Content = view;

                // The journal moves on only after OnNavigatedTo, which so still sees the view shown
                // before.
                if ((view as FrameworkElement)?.DataContext is INavigationAware navigationAware)
                {
                    navigationAware.OnNavigatedTo(new NavigationContext(navigationService, source));
                }

                navigationService.Journal.CurrentEntry = new RegionNavigationJournalEntry(source);
            }
        }
    }
}
