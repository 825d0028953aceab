/*
 * Declares a disposable fingerprint device source: finding the device, a cancellable recognition
 * returning its result, and an event carrying device state changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.Models.EventArgs;

namespace AccessMonitorDataManager.Infrastructure.DataAccess.Interfaces
{

    public interface IFingerprintsParserProvider: IDisposable
    {
        Task<FingerprintRecognizeResult> StartRecognizing(CancellationToken token);
        event EventHandler<ValueChangedEventArgs<FingerprintsDeviceState>> DeviceStateChanged;
        Task<bool> FindDevice();
    }
}
