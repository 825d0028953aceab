// Stand-in for Prism's navigation types (Prism is served by no registry): what a view model that
// is navigated to receives, and the journal entry of the view shown before.
using System;

namespace Prism.Regions
{
    /// <summary>
    /// Implemented by a view's DataContext to be told when navigation shows that view.
    /// </summary>
    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);
    }

    public class NavigationContext
    {
        public NavigationContext(RegionNavigationService navigationService, Uri uri)
        {
            NavigationService = navigationService;
            Uri = uri;
        }

        public RegionNavigationService NavigationService { get; }

        public Uri Uri { get; }
    }

    /// <summary>
    /// The navigation service of one region.
    /// </summary>
    public class RegionNavigationService
    {
        public RegionNavigationJournal Journal { get; } = new RegionNavigationJournal();
    }

    /// <summary>
    /// Keeps the entry of the view the region shows; during OnNavigatedTo it is still the entry of
    /// the view shown before.
    /// </summary>
    public class RegionNavigationJournal
    {
        public RegionNavigationJournalEntry CurrentEntry { get; internal set; }
    }

    public class RegionNavigationJournalEntry
    {
        public RegionNavigationJournalEntry(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }
}
