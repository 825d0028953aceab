/*
 * Declares finding an NFC device and writing data to a card with a numeric password, cancellably.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    public interface INFCProvider
    {
        Task<bool> FindDevice();
        Task<bool> WriteDataOnCard(string writingData, ulong password, CancellationToken token);
    }
}
