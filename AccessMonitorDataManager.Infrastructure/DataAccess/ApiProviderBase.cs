using System;
using System.Threading.Tasks;
using AccessMonitorDataManager.Infrastructure.Core.RequestSender;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    /// <summary>
    /// Sends the requests of the service clients. A request with headers also carries the current
    /// hub's tenant id as a "TenantId" header when one is saved.
    /// </summary>
    public abstract class ApiProviderBase
    {
        private readonly ISettingsProvider settingsProvider;

        protected ApiProviderBase(ISettingsProvider settingsProvider)
        {
            if (settingsProvider == null)
            {
                throw new ArgumentNullException(nameof(settingsProvider));
            }

            this.settingsProvider = settingsProvider;
        }

        protected async Task<Response<T>> Execute<T>(Request<T> request)
        {
            var tenantId = settingsProvider.GetTenantId();
            if (tenantId != 0 && request.HeaderParameters != null)
            {
                request.HeaderParameters["TenantId"] = tenantId.ToString();
            }

            return await request.SetupRequest();
        }
    }
}
