/*
 * Declares finding an RFID reader, reading a card code cancellably, and a settable current card
 * hash.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    public interface IRFIDCardProvider
    {
        Task<bool> FindDevice();
        Task<string> RFIDCardCodeRead(CancellationToken token);

        string CurrentCardHash { get; set; }
    }
}
