/*
 * Declares a hub list exposed as a read-only observable collection, replaced or cleared by
 * methods, plus a selectable current hub and its change event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.Models.EventArgs;

namespace AccessMonitorDataManager.Infrastructure.DataAccess.Interfaces
{
    public interface IHubsProvider
    {
        event EventHandler<CurrentHubChangedEventArgs> CurrentHubChanged;

        ReadOnlyObservableCollection<Hub> Hubs { get;}

        void SetHubs(List<Hub> newHubs);

        void ClearHubs();

        void SelectHub(Hub newHub);

        Hub GetCurrentHub();

    }
}
