using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AccessMonitorDataManager.Infrastructure.Core.Logging;
using AccessMonitorDataManager.Infrastructure.DataAccess;
using AccessMonitorDataManager.Infrastructure.Properties;
using AccessMonitorDataManager.Models;
using SerialDevice;
using Xunit;

namespace AccessMonitorDataManager.Infrastructure.Tests
{
    /// <summary>
    /// The card writer, the card reader and the fingerprint sensor over one port helper, shared as
    /// the program's container shares it, against the stand-in serial device.
    /// </summary>
    [Collection("Settings")]
    public class SerialDeviceTests : IClassFixture<SerialDeviceFixture>
    {
        private const ulong Password = 0x1122334455667788;

        private readonly SerialDeviceFixture fixture;
        private readonly VirtualDevice device;
        private readonly NFCProvider nfcProvider;
        private readonly RFIDCardProvider rfidCardProvider;

        public SerialDeviceTests(SerialDeviceFixture fixture)
        {
            this.fixture = fixture;
            device = fixture.Device;
            nfcProvider = new NFCProvider(fixture.Helper);
            rfidCardProvider = new RFIDCardProvider(fixture.Helper);
        }

        [Fact]
        public void FindDeviceFindsTheStandIn()
        {
            Assert.True(fixture.Found);
        }

        [Fact]
        public async Task FindDeviceIsFalseWithoutTheStandIn()
        {
            using (var gone = new VirtualDevice())
            {
                Settings.Default.LastUsedPort = gone.PortName;
            }

            using (var helper = new SerialPortHelper(new NLogLogger()))
            {
                Assert.False(await new NFCProvider(helper).FindDevice());
            }
        }

        [Fact]
        public async Task WritingAFactoryCardFormatsWritesAndEncryptsIt()
        {
            device.Card = new Card { Number = 0xA1B2C3, State = CardState.Factory };

            Assert.True(await nfcProvider.WriteDataOnCard("1234567", Password, CancellationToken.None));

            Assert.Equal("accesscard://1234567", device.Card.Text);
            Assert.Equal(CardState.Protected, device.Card.State);
            Assert.Equal(Password, device.Card.Password);
        }

        [Fact]
        public async Task WritingAProtectedCardDecryptsItFirst()
        {
            device.Card = new Card { State = CardState.Protected, Text = "accesscard://1", Password = Password };

            Assert.True(await nfcProvider.WriteDataOnCard("2", Password, CancellationToken.None));

            Assert.Equal("accesscard://2", device.Card.Text);
            Assert.Equal(CardState.Protected, device.Card.State);
        }

        [Fact]
        public async Task WritingWithAWrongPasswordFails()
        {
            device.Card = new Card { State = CardState.Protected, Text = "accesscard://1", Password = Password };

            Assert.False(await nfcProvider.WriteDataOnCard("2", 0xABCDEF, CancellationToken.None));

            Assert.Equal("accesscard://1", device.Card.Text);
        }

        [Fact]
        public async Task ReadingGivesTheCardNumberInHex()
        {
            device.Card = new Card { Number = 0xA1B2C3 };

            Assert.Equal("A1B2C3", await rfidCardProvider.RFIDCardCodeRead(CancellationToken.None));
        }

        [Fact]
        public async Task ReadingCancelledWithoutACardGivesEmpty()
        {
            device.Card = null;

            using (var cts = new CancellationTokenSource(1000))
            {
                Assert.Equal(string.Empty, await rfidCardProvider.RFIDCardCodeRead(cts.Token));
            }
        }

        [Fact]
        public async Task EnrolmentCancelledWhileWaitingForTheFingerIsCanceled()
        {
            var provider = new FingerprintsParserProvider(new NLogLogger(), fixture.Helper);
            using (var cts = new CancellationTokenSource())
            {
                provider.DeviceStateChanged += (s, e) =>
                {
                    if (e.Value == FingerprintsDeviceState.FingerAbsent)
                    {
                        cts.Cancel();
                    }
                };

                Assert.Equal(RecognizeResult.Canceled, (await provider.StartRecognizing(cts.Token)).RecognizeResult);
            }
        }
    }

    /// <summary>
    /// A whole enrolment, in a class of its own: at its end the provider closes the shared port.
    /// </summary>
    [Collection("Settings")]
    public class SerialDeviceEnrolmentTests : IClassFixture<SerialDeviceFixture>
    {
        private readonly SerialDeviceFixture fixture;

        public SerialDeviceEnrolmentTests(SerialDeviceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task EnrolmentReturnsTheTemplateAndRaisesTheStatesInOrder()
        {
            var provider = new FingerprintsParserProvider(new NLogLogger(), fixture.Helper);
            var states = new List<FingerprintsDeviceState>();
            provider.DeviceStateChanged += (s, e) => states.Add(e.Value);

            var result = await provider.StartRecognizing(CancellationToken.None);

            Assert.Equal(RecognizeResult.Success, result.RecognizeResult);
            Assert.Equal(556, result.GetFingerprintData().Length);
            Assert.Equal(fixture.Device.Template, result.GetFingerprintData());
            Assert.Equal(new[]
            {
                FingerprintsDeviceState.BufferClearing,
                FingerprintsDeviceState.FingerAbsent, FingerprintsDeviceState.FingerRecognized,
                FingerprintsDeviceState.FingerPresented, FingerprintsDeviceState.FingerRemoved,
                FingerprintsDeviceState.FingerAbsent, FingerprintsDeviceState.FingerRecognized,
                FingerprintsDeviceState.FingerPresented, FingerprintsDeviceState.FingerRemoved,
                FingerprintsDeviceState.FingerAbsent, FingerprintsDeviceState.FingerRecognized,
                FingerprintsDeviceState.TemplateCreatedSuccessfully
            }, states.ToArray());
        }
    }
}
