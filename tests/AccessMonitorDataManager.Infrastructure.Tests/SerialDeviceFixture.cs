using System.Threading.Tasks;
using AccessMonitorDataManager.Infrastructure.Core.Logging;
using AccessMonitorDataManager.Infrastructure.DataAccess;
using AccessMonitorDataManager.Infrastructure.Properties;
using SerialDevice;
using Xunit;

namespace AccessMonitorDataManager.Infrastructure.Tests
{
    /// <summary>
    /// The stand-in serial device, pointed at by the user setting LastUsedPort, and one port helper
    /// searched once: every search first probes the silent /dev/ttyS0 for about 15 s.
    /// </summary>
    public sealed class SerialDeviceFixture : IAsyncLifetime
    {
        public VirtualDevice Device { get; private set; }

        public SerialPortHelper Helper { get; } = new SerialPortHelper(new NLogLogger());

        public bool Found { get; private set; }

        public async Task InitializeAsync()
        {
            Device = new VirtualDevice();
            Settings.Default.LastUsedPort = Device.PortName;
            Found = await new NFCProvider(Helper).FindDevice();
        }

        public Task DisposeAsync()
        {
            Helper.Dispose();
            Device.Dispose();
            return Task.CompletedTask;
        }
    }
}
