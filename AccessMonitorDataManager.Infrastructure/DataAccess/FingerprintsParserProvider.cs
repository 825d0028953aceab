/*
 * Drives a fingerprint reader over a serial link to enroll one finger and return its template
 * bytes. StartRecognizing opens the port and sends a verification request. It then walks a fixed
 * sequence of steps: wait for a finger, store the capture in a slot, wait for removal, repeat,
 * send RegModelCode requests, and finally upload and read the template. Each device request goes
 * through SerialPortHelper.SendRequestAsync and is judged only by whether the first reply byte
 * equals SeccessResultCode. Progress is reported through DeviceStateChanged, and the shared helper
 * is disposed along with this instance.
 */
namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    #region Using Directives
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using AccessMonitorDataManager.Infrastructure.Core.Interfaces;
    using AccessMonitorDataManager.Infrastructure.DataAccess.Interfaces;
    using AccessMonitorDataManager.Models;
    
    using NullGuard;
    #endregion Using Directives

    public class FingerprintsParserProvider : IFingerprintsParserProvider, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// These opcodes are placed as the first data byte of a request, and the reply's first byte
        /// is then checked against SeccessResultCode.
        /// </summary>
        private const byte Image2TzCode = 0x02;

        private const byte RegModelCode = 0x05;

        private const byte UpCharCode = 0x08;

        private const byte VerifyPasswordCode = 0x13;

        /// <summary>
        /// Every request method treats a reply as success only when its first byte equals this
        /// value. An empty reply counts as failure, except in GetFingerprint, which keeps its
        /// previous result.
        /// </summary>
        private const byte SeccessResultCode = 0x00;

        /// <summary>
        /// Passed as the first argument of every SendRequestAsync call in this class.
        /// </summary>
        private const byte PIDCommandCode = 0x01;

        /// <summary>
        /// Number of bytes requested from ReadBuffer after a successful upload request; the run
        /// counts as a success if ReadBuffer returns any bytes at all.
        /// </summary>
        private const short TemplateBufferSize = 556;

        /// <summary>
        /// Slot numbers sent with Image2TzCode requests; the final upload request always names
        /// FirstSlot.
        /// </summary>
        private const byte FirstSlot = 0x01;

        private const byte SecondSlot = 0x02;

        /// <summary>
        /// Set by Dispose(bool) so the helper is disposed at most once.
        /// </summary>
        private bool disposed;

        private readonly SerialPortHelper serialPortHelper;

        private readonly ILogger logger;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// A null logger or helper throws ArgumentNullException before any field is set, so a
        /// constructed instance always holds both.
        /// </summary>
        public FingerprintsParserProvider(
            [AllowNull] ILogger logger,
            [AllowNull] SerialPortHelper serialPortHelper)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null.");
            }

            if (serialPortHelper == null)
            {
                throw new ArgumentNullException(nameof(serialPortHelper), "[NullGuard] serialPortHelper is null.");
            }

            this.serialPortHelper = serialPortHelper;
            this.logger = logger;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Raised synchronously on whichever thread reports the state: StartRecognizing's own
        /// thread, or a thread-pool thread while GetFingerStateOnDevice waits. Handlers may
        /// therefore run off the UI thread.
        /// </summary>
        public event EventHandler<Models.EventArgs.ValueChangedEventArgs<FingerprintsDeviceState>> DeviceStateChanged;

        #endregion Events

        #region Public Methods

        /// <summary>
        /// Enrolls one finger from three captures and two RegModelCode requests, and each step runs
        /// only if the previous one succeeded. A failed capture or model step raises
        /// FingerprintCapturingError and yields RecognitionError. A failed verification or a
        /// SystemException yields PortError.
        /// </summary>
        public async Task<FingerprintRecognizeResult> StartRecognizing([AllowNull] CancellationToken token)
        {
            this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.BufferClearing);
            FingerprintRecognizeResult returnValue = new FingerprintRecognizeResult();
            // Canceled is the default and remains the result whenever a finger wait ends without
            // reaching the awaited state, i.e. on cancellation. Those branches have no else and
            // raise no error state.
            returnValue.RecognizeResult = RecognizeResult.Canceled;
            try
            {
                // Opening the port inside the try lets a failure to open be reported below as
                // PortError.
                this.serialPortHelper.OpenFingerprintsPort();
                if (await this.VerifyPassword())
                {
                    // Capture 1: wait for a finger, then store the image in FirstSlot.
                    if (await this.GetFingerStateOnDevice(true, token))
                    {
                        if (await this.SaveFingerprintsToSlot(FirstSlot))
                        {
                            // The finger must be lifted before the next capture, so each capture
                            // comes from a separate placement.
                            if (!await this.GetFingerStateOnDevice(false, token))
                            {
                                if (await this.GetFingerStateOnDevice(true, token))
                                {
                                    // Capture 2 goes to SecondSlot, and then the first
                                    // RegModelCode request is sent.
                                    if (await this.SaveFingerprintsToSlot(SecondSlot))
                                    {
                                        if (await this.CreateFingerprintModel())
                                        {
                                            if (!await this.GetFingerStateOnDevice(false, token))
                                            {
                                                if (await this.GetFingerStateOnDevice(true, token))
                                                {
                                                    // Capture 3 is stored again in SecondSlot, and the
                                                    // RegModelCode request is repeated.
                                                    if (await this.SaveFingerprintsToSlot(SecondSlot))
                                                    {
                                                        if (await this.CreateFingerprintModel())
                                                        {
                                                            // A refused upload request raises TemplateAbsent,
                                                            // and the port buffer is not read in that case.
                                                            if (!await this.GetFingerprintModel())
                                                            {
                                                                this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.TemplateAbsent);
                                                                returnValue.RecognizeResult = RecognizeResult.RecognitionError;
                                                            }
                                                            else
                                                            {
                                                                // The template bytes come from a separate ReadBuffer
                                                                // call after the upload request succeeded; an empty
                                                                // array means nothing was read.
                                                                byte[] buffer = this.GetFingerprintBuffer();
                                                                if (buffer.Length > 0)
                                                                {
                                                                    returnValue.RecognizeResult = RecognizeResult.Success;
                                                                    returnValue.SetFingerprintData(buffer);
                                                                }
                                                                else
                                                                {
                                                                    returnValue.RecognizeResult = RecognizeResult.RecognitionError;
                                                                }

                                                                // TemplateCreatedSuccessfully is raised after
                                                                // closing the port whether or not the buffer held
                                                                // bytes, so listeners need RecognizeResult to tell
                                                                // success from failure.
                                                                this.serialPortHelper.ClosePort();
                                                                this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.TemplateCreatedSuccessfully);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.FingerprintCapturingError);
                                                            returnValue.RecognizeResult = RecognizeResult.RecognitionError;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.FingerprintCapturingError);
                                                        returnValue.RecognizeResult = RecognizeResult.RecognitionError;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.FingerprintCapturingError);
                                            returnValue.RecognizeResult = RecognizeResult.RecognitionError;
                                        }
                                    }
                                    else
                                    {
                                        this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.FingerprintCapturingError);
                                        returnValue.RecognizeResult = RecognizeResult.RecognitionError;
                                    }
                                }
                            }
                        }
                        else
                        {
                            this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.FingerprintCapturingError);
                            returnValue.RecognizeResult = RecognizeResult.RecognitionError;
                        }
                    }
                }
                else
                {
                    this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.DeviceError);
                    returnValue.RecognizeResult = RecognizeResult.PortError;
                }
            }
            catch (SystemException e)
            {
                // Any SystemException raised by the helper calls is logged and turned into
                // PortError instead of propagating to the caller.
                this.logger.Error(e);
                this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.DeviceError);
                returnValue.RecognizeResult = RecognizeResult.PortError;
            }

            return returnValue;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Waits until the finger is put on or removed from the device.
        /// </summary>
        private async Task<bool> GetFingerStateOnDevice(
            bool isHaveToPutFinger,
            CancellationToken token)
        {
            // The polling loop runs on the thread pool through Task.Run, and the outer await only
            // unwraps its result.
            return await Task.Run(async () =>
                {
                    // Starting from the opposite of the awaited state means that a cancellation
                    // before the first poll returns that opposite value, which the caller reads as
                    // not reached. For example, waiting for a finger starts at false and exits
                    // once GetFingerprint returns true.
                    bool returnValue = !isHaveToPutFinger;
                    if (isHaveToPutFinger)
                    {
                        this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.FingerAbsent);
                    }
                    else
                    {
                        this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.FingerPresented);
                    }

                    do
                    {
                        // Cancellation is checked only between polls, so a request already sent
                        // completes first. The method then returns the last polled state rather
                        // than throwing.
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }

                        // Feeding the previous state back in means an empty reply leaves the state
                        // unchanged, and the loop polls again.
                        returnValue = await this.GetFingerprint(returnValue);
                    } 
                    while (returnValue != isHaveToPutFinger);

                    // The finger is reported removed once a poll has seen it lifted.
                    if (!isHaveToPutFinger && !returnValue)
                    {
                        // On cancellation during a removal wait returnValue is still true, so
                        // FingerRemoved is not raised.
                        this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.FingerRemoved);
                    }

                    return returnValue;
                });
        }

        /// <summary>
        /// Saves the fingerprints to slot.
        /// </summary>
        private async Task<bool> SaveFingerprintsToSlot(byte slot)
        {
            // FingerRecognized is raised before the store request, so it reports that a finger was
            // found, not that storing succeeded.
            this.RaiseFingerprintsDeviceState(FingerprintsDeviceState.FingerRecognized);
            return await this.SaveFingerpint(slot);
        }

        /// <summary>
        /// Raises the fingerprints device state.
        /// </summary>
        private void RaiseFingerprintsDeviceState(FingerprintsDeviceState type)
        {
            // Copying the delegate to a local first keeps an unsubscribe on another thread,
            // between the null check and the call, from causing a NullReferenceException.
            EventHandler<Models.EventArgs.ValueChangedEventArgs<FingerprintsDeviceState>> handler =
                this.DeviceStateChanged;

            if (handler != null)
            {
                var e = new Models.EventArgs.ValueChangedEventArgs<FingerprintsDeviceState>(type);
                handler(this, e);
            }
        }

        /// <summary>
        /// Determines whether fingerprints connected.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is fingerprints connected]; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> FindDevice()
        {
            // Delegates entirely to the helper and raises no device state event.
            return await this.serialPortHelper.IsDeviceAvailable();
        }

        /// <summary>
        /// Verifies the password.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> VerifyPassword()
        {
            bool returnValue = false;
            byte[] command = new byte[] { 0x00, 0x07 };
            byte[] data = new byte[] { VerifyPasswordCode, 0x00, 0x00, 0x00, 0x00 };

            // A reply whose first byte is SeccessResultCode counts as verified. An empty reply
            // counts as failure, which StartRecognizing reports as PortError.
            var rData = await this.serialPortHelper.SendRequestAsync(PIDCommandCode, command, data, 250);

            if (rData.Length != 0)
            {
                returnValue = rData[0].Equals(SeccessResultCode);
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the fingerprint.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> GetFingerprint(
            bool fingerExist = false)
        {
            // The false default applies only when the method is called without an argument;
            // GetFingerStateOnDevice always passes its current state.
            bool returnValue = fingerExist;
            byte[] command = new byte[] { 0x00, 0x03 };
            byte[] data = new byte[] { 0x01 };
            
            var rData = await this.serialPortHelper.SendRequestAsync(PIDCommandCode, command, data, 250);

            if (rData.Length != 0)
            {
                // Any first byte other than SeccessResultCode reads as false, which the removal
                // wait treats as the finger being gone.
                returnValue = rData[0].Equals(SeccessResultCode);
            }

            return returnValue;
        }

        /// <summary>
        /// Saves the fingerpint.
        /// </summary>
        /// <param name="fingerprintSlot">The fingerprint slot.</param>
        /// <returns></returns>
        private async Task<bool> SaveFingerpint(byte fingerprintSlot)
        {
            bool returnValue = false;
            byte[] command = new byte[] { 0x00, 0x04 };
            // The slot byte follows Image2TzCode; StartRecognizing passes only FirstSlot or
            // SecondSlot.
            byte[] data = new byte[] { Image2TzCode, fingerprintSlot };

            var rData = await this.serialPortHelper.SendRequestAsync(PIDCommandCode, command, data, 600);

            if (rData.Length != 0)
            {
                returnValue = rData[0].Equals(SeccessResultCode);
            }

            return returnValue;
        }

        /// <summary>
        /// Creates the fingerprint model.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CreateFingerprintModel()
        {
            bool returnValue = false;
            byte[] command = new byte[] { 0x00, 0x03 };
            byte[] data = new byte[] { RegModelCode };
            
            // Uses 600 as the last argument, like the other capture and model requests, while the
            // password and polling requests use 250.
            var rData = await this.serialPortHelper.SendRequestAsync(PIDCommandCode, command, data, 600);

            if (rData.Length != 0)
            {
                returnValue = rData[0].Equals(SeccessResultCode);
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the fingerprint model.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> GetFingerprintModel()
        {
            bool returnValue = false;
            byte[] command = new byte[] { 0x00, 0x04 };
            // Always requests FirstSlot, regardless of which slot was filled last.
            byte[] data = new byte[] { UpCharCode, FirstSlot };

            var rData = await this.serialPortHelper.SendRequestAsync(PIDCommandCode, command, data, 600);

            if (rData.Length != 0)
            {
                returnValue = rData[0].Equals(SeccessResultCode);
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the fingerprint buffer.
        /// </summary>
        /// <returns></returns>
        private byte[] GetFingerprintBuffer()
        {
            // Reads straight from the port without sending a request, relying on the preceding
            // UpCharCode request; it is called only after GetFingerprintModel succeeds.
            return this.serialPortHelper.ReadBuffer(TemplateBufferSize);
        }

        #endregion Private Methods

        #region IDispose members

        /// <summary>Releases unmanaged and - optionally - managed resources.</summary>
        /// <param name="disposing">
        ///   <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(
            bool disposing)
        {
            // The flag guard keeps a second Dispose call from disposing the helper again.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // The helper is released only on the explicit Dispose path, following the
                    // dispose pattern in which finalization must not touch other managed objects.
                    this.serialPortHelper.Dispose();
                }
            }

            this.disposed = true;
        }

        public void Dispose()
        {
            // Routing through the virtual Dispose(bool) lets derived classes release their own
            // resources, and finalization is then suppressed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDispose members
    }
}
