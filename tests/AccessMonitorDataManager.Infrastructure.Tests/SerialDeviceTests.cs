/*
 * Drives the program's NFC card writer, RFID card reader and fingerprint provider against the
 * VirtualDevice held by SerialDeviceFixture. Each test puts a card on the device or sets its
 * sensor password, calls a provider through the fixture's shared port helper, then checks the
 * returned value or the card's state left on the device. xUnit gives each test class its own
 * fixture, so the three classes each get their own device and helper. All three join the
 * "Settings" collection, so they never run in parallel with other classes in it while one of them
 * writes Settings.Default.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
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
        /// <summary>
        /// Eight full bytes, so it fills every byte of the ulong the device keeps as the card's
        /// password.
        /// </summary>
        private const ulong Password = 0x1122334455667788;

        private readonly SerialDeviceFixture fixture;
        private readonly VirtualDevice device;
        private readonly NFCProvider nfcProvider;
        private readonly RFIDCardProvider rfidCardProvider;

        /// <summary>
        /// xUnit builds a new instance for each test, so the providers are new each time, while the
        /// device and helper are the same for the whole class.
        /// </summary>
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
            // Disposing the device closes the pseudo-terminal's master side, so the saved port
            // name now points to a slave that no device answers.
            using (var gone = new VirtualDevice())
            {
                Settings.Default.LastUsedPort = gone.PortName;
            }

            using (var helper = new SerialPortHelper(new NLogLogger()))
            {
                Assert.False(await new NFCProvider(helper).FindDevice());
                // The ports probed and left, such as the silent /dev/ttyS0, are not held.
                Assert.Equal(0, OpenHandles("/dev/ttyS"));
            }
        }

        /// <summary>
        /// Both values test the password line's padding. 0xABCDE has five hex digits, so it must go
        /// out as the whole bytes 0A BC DE. The bytes of 0x12345678 XOR to 12^34^56^78 = 08, which
        /// has to be sent as "08", because the device reads the checksum from exactly the last two
        /// characters.
        /// </summary>
        [Theory]
        [InlineData(0xABCDEUL)]
        [InlineData(0x12345678UL)]
        public async Task PasswordsOfOddLengthOrSmallChecksumAreSentAsWholeBytes(ulong password)
        {
            // The card is replaced in every test, because the device is shared and keeps whatever
            // state the last test left on it.
            device.Card = new Card { Number = 0xA1B2C3, State = CardState.Factory };

            Assert.True(await nfcProvider.WriteDataOnCard("1234567", password, CancellationToken.None));

            // The device stores this only after it has parsed the password line, matched its XOR
            // and then taken a C_ENCR command.
            Assert.Equal(password, device.Card.Password);
        }

        [Fact]
        public async Task WritingAFactoryCardFormatsWritesAndEncryptsIt()
        {
            device.Card = new Card { Number = 0xA1B2C3, State = CardState.Factory };

            Assert.True(await nfcProvider.WriteDataOnCard("1234567", Password, CancellationToken.None));

            // The device writes text only to an Ndef card and protects only an Ndef card. Ending
            // Protected, with this text and this password, shows that formatting, writing and
            // encrypting ran in that order. The prefix before the number comes from the writer.
            Assert.Equal("accesscard://1234567", device.Card.Text);
            Assert.Equal(CardState.Protected, device.Card.State);
            Assert.Equal(Password, device.Card.Password);
        }

        [Fact]
        public async Task WritingAProtectedCardDecryptsItFirst()
        {
            device.Card = new Card { State = CardState.Protected, Text = "accesscard://1", Password = Password };

            // The device refuses to write a Protected card, so the new text shows that a C_DECR
            // with the matching password went first. The Protected state afterwards shows the card
            // was encrypted again.
            Assert.True(await nfcProvider.WriteDataOnCard("2", Password, CancellationToken.None));

            Assert.Equal("accesscard://2", device.Card.Text);
            Assert.Equal(CardState.Protected, device.Card.State);
        }

        [Fact]
        public async Task WritingWithAWrongPasswordFails()
        {
            device.Card = new Card { State = CardState.Protected, Text = "accesscard://1", Password = Password };

            // With the wrong password the device's C_DECR fails and the card stays Protected, so
            // the text cannot change.
            Assert.False(await nfcProvider.WriteDataOnCard("2", 0xABCDEF, CancellationToken.None));

            Assert.Equal("accesscard://1", device.Card.Text);
        }

        [Fact]
        public async Task ReadingGivesTheCardNumberInHex()
        {
            device.Card = new Card { Number = 0xA1B2C3 };

            // The device answers C_RFID with "R_TD_03" and then the number as six uppercase hex
            // digits; only those digits come back.
            Assert.Equal("A1B2C3", await rfidCardProvider.RFIDCardCodeRead(CancellationToken.None));
        }

        [Fact]
        public async Task ReadingCancelledWithoutACardGivesEmpty()
        {
            // With no card, every C_RFID gets R_F. Only the one-second token ends the read, and
            // the test expects an empty string rather than an exception.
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
                // Cancels at the first report of no finger, so enrolment is stopped before any
                // template can be made.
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

        [Fact]
        public async Task EnrolmentOnASensorRefusingThePasswordIsAPortError()
        {
            var provider = new FingerprintsParserProvider(new NLogLogger(), fixture.Helper);
            // Any four-byte password other than 1 now fails the device's verify command.
            device.SensorPassword = 1;

            var result = await provider.StartRecognizing(CancellationToken.None);
            // Reset before the assert, so a failing assert still does not leave the shared device
            // refusing the later tests in this class.
            device.SensorPassword = 0;

            Assert.Equal(RecognizeResult.PortError, result.RecognizeResult);
        }

        /// <summary>
        /// How many of this process's open files are devices whose path starts with prefix.
        /// </summary>
        private static int OpenHandles(string prefix)
        {
            // Each entry under /proc/self/fd is a link to the file it has open. Targets longer
            // than 256 bytes are cut off, but they keep their prefix.
            var target = new byte[256];
            return Directory.GetFiles("/proc/self/fd").Count(fd =>
            {
                // readlink does not end the text with a zero; it returns the byte count, or -1 on
                // failure, which counts as no match.
                int length = (int)readlink(fd, target, (IntPtr)target.Length);
                return length > 0 && Encoding.ASCII.GetString(target, 0, length).StartsWith(prefix);
            });
        }

        /// <summary>
        /// Returns ssize_t, which IntPtr matches in size.
        /// </summary>
        [DllImport("libc")]
        private static extern IntPtr readlink(string path, byte[] buffer, IntPtr size);
    }

    /// <summary>
    /// Requests from one thread with a synchronization context, as the program's window thread,
    /// in a class of its own: a request that never ends would hold the shared port helper.
    /// </summary>
    [Collection("Settings")]
    public class SerialDeviceWindowThreadTests : IClassFixture<SerialDeviceFixture>
    {
        private readonly SerialDeviceFixture fixture;

        public SerialDeviceWindowThreadTests(SerialDeviceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void OverlappingReadsFromTheWindowThreadBothGetTheCard()
        {
            fixture.Device.Card = new Card { Number = 0xA1B2C3 };
            var provider = new RFIDCardProvider(fixture.Helper);

            // Both reads start on the one thread, and every continuation they post runs on that
            // same thread.
            var reads = OneThreadContext.Run(
                () => Task.WhenAll(provider.RFIDCardCodeRead(CancellationToken.None), provider.RFIDCardCodeRead(CancellationToken.None)),
                TimeSpan.FromSeconds(10));

            // Run gives null when the thread is still busy after ten seconds, so a hang fails here
            // rather than blocking the test run.
            Assert.NotNull(reads);
            Assert.Equal(new[] { "A1B2C3", "A1B2C3" }, reads.Result);
        }

        /// <summary>
        /// One thread that runs what is posted to it in turn, as a window's dispatcher does.
        /// </summary>
        private sealed class OneThreadContext : SynchronizationContext
        {
            /// <summary>
            /// The callbacks posted to this context, run one at a time by the thread in Run.
            /// </summary>
            private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

            /// <summary>
            /// Send is not overridden, so the base class runs those callbacks at once on the
            /// caller's thread, without this queue.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

            /// <summary>
            /// Runs action on a new thread with this context; null when the thread has not finished
            /// within timeout.
            /// </summary>
            public static Task<T> Run<T>(Func<Task<T>> action, TimeSpan timeout)
            {
                var context = new OneThreadContext();
                Task<T> task = null;
                var thread = new Thread(() =>
                {
                    // Set before action runs, so every await inside it captures this context and
                    // posts its continuation to the queue.
                    SetSynchronizationContext(context);
                    task = action();
                    // Runs on the thread pool, not through the queue. Once the task ends, the
                    // queue is closed, and the loop below stops after the work already posted.
                    task.ContinueWith(t => context.queue.CompleteAdding(), TaskScheduler.Default);
                    foreach (var work in context.queue.GetConsumingEnumerable())
                    {
                        work();
                    }
                }) { IsBackground = true };
                thread.Start();
                // The thread is a background thread, so one that never finishes does not keep the
                // process alive.
                return thread.Join(timeout) ? task : null;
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
            // Four data packets of 9 + 128 + 2 = 139 bytes each make 4 x 139 = 556.
            Assert.Equal(556, result.GetFingerprintData().Length);
            // The result must be byte for byte what the device sent after its ack, packet headers
            // and sums included.
            Assert.Equal(fixture.Device.Template, result.GetFingerprintData());
            // A fresh fixture starts with the simulated finger off. The expected list is one
            // buffer clearing, then three rounds of absent and recognized, with presented and
            // removed between rounds, and the template state at the end.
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
