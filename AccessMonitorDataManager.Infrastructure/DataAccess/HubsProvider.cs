/*
 * Keeps a list of hubs and tracks which one is current, remembering the choice as a tenant id in
 * the settings provider. SetHubs replaces the list and picks a current hub without raising an
 * event, while SelectHub saves the tenant id and raises CurrentHubChanged. Callers read the list
 * through a read-only wrapper that shows changes to the backing collection.
 */
using AccessMonitorDataManager.Infrastructure.DataAccess.Interfaces;
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.Models.EventArgs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    public class HubsProvider : IHubsProvider
    {
        private readonly ISettingsProvider settingsProvider;

        /// <summary>
        /// Only this class changes this collection; Hubs wraps it.
        /// </summary>
        private readonly ObservableCollection<Hub> hubs;

        public HubsProvider(ISettingsProvider settingsProvider)
        {
            if (settingsProvider == null)
            {
                throw new ArgumentNullException("settingsProvider", "[NullGuard] settingsProvider is null.");
            }

            this.settingsProvider = settingsProvider;

            hubs = new ObservableCollection<Hub>();

            Hubs = new ReadOnlyObservableCollection<Hub>(hubs);
        }

        public event EventHandler<CurrentHubChangedEventArgs> CurrentHubChanged;

        public ReadOnlyObservableCollection<Hub> Hubs { get; }

        private Hub currentHub;

        public void SetHubs(List<Hub> newHubs)
        {
            if (newHubs == null)
            {
                throw new ArgumentNullException("newHubs", "[NullGuard] newHubs is null.");
            }

            hubs.Clear();

            foreach (var hub in newHubs)
            {
                hubs.Add(hub);
            }

            // Prefers the hub matching the saved tenant id, else the first hub, else null when the
            // list is empty.
            currentHub = hubs.FirstOrDefault(hub => hub.TenantId == settingsProvider.GetTenantId()) ?? hubs.FirstOrDefault();
        }

        public void ClearHubs()
        {
            // The current hub is left as it was.
            hubs.Clear();
        }

        public void SelectHub(Hub hub)
        {
            if (hub == null)
            {
                throw new ArgumentNullException("hub", "[NullGuard] hub is null.");
            }

            // Saving the tenant id lets a later SetHubs pick this hub again.
            settingsProvider.SetupTenantId(hub.TenantId);

            currentHub = hub;

            InvokeCurrentHubChanged();
        }

        public Hub GetCurrentHub()
        {
            return currentHub;
        }

        private void InvokeCurrentHubChanged()
        {
            CurrentHubChanged?.Invoke(this, new CurrentHubChangedEventArgs(currentHub));
        }
    }
}
