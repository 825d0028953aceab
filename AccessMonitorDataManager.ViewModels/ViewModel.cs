using System.Net.Sockets;
using System.Threading.Tasks;
using AccessMonitorDataManager.Models.Helpers;
using Prism.Mvvm;
using Prism.Regions;

namespace AccessMonitorDataManager.ViewModels
{
    /// <summary>
    /// Base of the view models: change notification, navigation, the count of running operations
    /// and the check that the service can be reached.
    /// </summary>
    public abstract class ViewModel : BindableBase, INavigationAware
    {
        private int busyCount;

        /// <summary>
        /// Operations in progress; the view is busy while it is above zero.
        /// </summary>
        public int BusyCount
        {
            get => busyCount;
            set
            {
                SetProperty(ref busyCount, value);
                OnPropertyChanged(() => IsBusy);
            }
        }

        public bool IsBusy => BusyCount > 0;

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// True when a connection to the service's host opens.
        /// </summary>
        protected async Task<bool> CheckInternetConnection()
        {
            var uri = UriSelector.GetUriBasedOnRunMode;
            try
            {
                using (var client = new TcpClient())
                {
                    await client.ConnectAsync(uri.Host, uri.Port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
