/*
 * Finds a serial device and exchanges data with it over one SerialPort that every method shares.
 * IsDeviceAvailable tries candidate port names at 115200 baud with a text ping. The first port
 * that returns the expected reply is kept, its name is saved in user settings, and its framing is
 * set. Text commands then go through the string SendRequestAsync. Fingerprint work first calls
 * OpenFingerprintsPort to switch to 57600 baud, then sends packets built by CreatePackage and
 * reads fixed-length answers through GetResult. A single-count SemaphoreSlim lets only one
 * SendRequestAsync use the port at a time; ReadBuffer reads without it.
 */
using AccessMonitorDataManager.Infrastructure.Core;
using AccessMonitorDataManager.Infrastructure.Core.Interfaces;
using AccessMonitorDataManager.Infrastructure.Properties;
using RFIDCardService.Core.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    public class SerialPortHelper : IDisposable
    {
        /// <summary>
        /// GetResult reads exactly this many bytes for each framed fingerprint answer. After 2
        /// header, 4 adder, 1 id and 2 length bytes, three bytes remain for data and checksum.
        /// </summary>
        private const int CustomFingerprintsAnswerLength = 12;

        #region Стандартные команды интерфейса связи

        //Header = EF 01 
        private readonly byte[] header;

        //Adder = 0XFFFFFFFF
        private readonly byte[] adder;

        #endregion Стандартные команды интерфейса связи

        #region Private fields

        /// <summary>
        /// This rate is in force only after OpenFingerprintsPort. The text SendRequestAsync puts
        /// the port back to CardsBaudRate on every call.
        /// </summary>
        private const int FingerprintsBaudRate = 57600;
        /// <summary>
        /// Used for the device search and for text commands; new probe ports are created at this
        /// rate.
        /// </summary>
        public const int CardsBaudRate = 115200;

        /// <summary>
        /// DeviceDetected sends this line. A port counts as the device only if the whole read
        /// equals DeviceFoundString exactly, so any extra characters, such as a line ending, make
        /// the match fail.
        /// </summary>
        private const string PingCommandString = "C_PING";
        private const string DeviceFoundString = "R_HELLO";

        private readonly ILogger logger;
        /// <summary>
        /// With a count of one, a text command and a packet exchange can never use the port at the
        /// same time.
        /// </summary>
        private readonly SemaphoreSlim semaphore;

        /// <summary>
        /// Set by IsDeviceAvailable and null until a device is found. The port methods other than
        /// ClosePort and Dispose expect a successful search to have run first.
        /// </summary>
        private SerialPort serialPort;

        #endregion Private fields

        #region Constructors

        /// <summary>
        /// Builds the fixed header and adder bytes that open every packet and that GetResult checks
        /// in every parsed answer.
        /// </summary>
        public SerialPortHelper([NotNull] ILogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            header = new byte[] { 0xEF, 0x01 };

            adder = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };

            semaphore = new SemaphoreSlim(1, 1);

            this.logger = logger;
        }

        #endregion Constructors

        #region Private properties

        /// <summary>
        /// Stored in user settings; the setter saves at once, so each successful search writes the
        /// settings file.
        /// </summary>
        private string LastUsedSerialPortName
        {
            get
            {
                return Settings.Default.LastUsedPort;
            }
            set
            {
                Settings.Default.LastUsedPort = value;
                Settings.Default.Save();
            }
        }

        #endregion Private properties

        #region Simple Port Control

        /// <summary>
        /// An open failure is only logged, so the port may still be closed when this returns.
        /// </summary>
        private void OpenPort()
        {
            if (serialPort == null)
            {
                throw new InvalidOperationException(nameof(serialPort));
            }

            if (!serialPort.IsOpen)
            {
                try
                {
                    serialPort.Open();
                }
                catch (Exception e)
                {
                    logger.Error(e);
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no port or it is already closed. Unread input is dropped
        /// before closing, and errors are logged, not thrown.
        /// </summary>
        public void ClosePort()
        {
            if (serialPort != null && serialPort.IsOpen)
            {
                try
                {
                    serialPort.DiscardInBuffer();

                    serialPort.Close();
                }
                catch (Exception e)
                {
                    logger.Error(e);
                }
            }
        }

        /// <summary>
        /// Sets framing on the chosen port after it has been opened. The baud rate is not set here;
        /// each request mode sets its own.
        /// </summary>
        private void SerialInitialize(int dataBits = 8, Parity parity = Parity.None, StopBits stopBits = StopBits.One,
            Handshake handshake = Handshake.None)
        {
            serialPort.Parity = parity;
            serialPort.StopBits = stopBits;
            serialPort.DataBits = dataBits;
            serialPort.Handshake = handshake;
        }

        #endregion Simple Port Control

        #region Port Search

        /// <summary>
        /// Reads, through reflection, the DefaultValue attribute that SerialPort declares on
        /// PortName. Gives null if that attribute is absent.
        /// </summary>
        private string DefaultSerialPortName
        {
            get
            {
                var serialPortDefaultValue = TypeDescriptor.GetProperties(typeof(SerialPort))["PortName"]
                    .Attributes[typeof(DefaultValueAttribute)];

                return (serialPortDefaultValue as DefaultValueAttribute)?.Value.ToString();
            }
        }

        /// <summary>
        /// Puts all other reported ports first, then the last used name, then the default name, so
        /// these two are tried last and only once. Example: reported A, B, C, last used C, default
        /// A gives B, C, A. Both known names are added even when the system did not report them.
        /// </summary>
        private Queue<string> GetCorrectPortsQueue()
        {
            List<string> allAvailableCOMPortNames = new List<string>(SerialPort.GetPortNames());

            allAvailableCOMPortNames.RemoveAll((portName) =>
            {
                return portName == DefaultSerialPortName || portName == LastUsedSerialPortName ||
                       string.IsNullOrEmpty(portName) || string.IsNullOrWhiteSpace(portName);
            });

            Queue<string> correctPortsQueue = new Queue<string>(allAvailableCOMPortNames);

            correctPortsQueue.Enqueue(LastUsedSerialPortName);
            correctPortsQueue.Enqueue(DefaultSerialPortName);

            return correctPortsQueue;
        }

        /// <summary>
        /// Stops at the first port that answers. When none answers, it returns false and the
        /// serialPort field keeps whatever it held before.
        /// </summary>
        public async Task<bool> IsDeviceAvailable()
        {
            bool isDeviceAvailable = false;

            var portsQueue = GetCorrectPortsQueue();

            while (portsQueue.Count > 0)
            {
                var currentPortName = portsQueue.Dequeue();

                var serialPort = await GetAvailableSerialPortFromFactory(currentPortName);

                if (serialPort != null)
                {
                    this.serialPort = serialPort;

                    // Saves the user settings on every successful search, with the name of the port
                    // that answered.
                    LastUsedSerialPortName = serialPort.PortName;

                    isDeviceAvailable = true;
                    break;
                }
            }

            if (isDeviceAvailable)
            {
                // The probe ping ran before these framing values were applied to a newly created
                // port.
                SerialInitialize();
            }
            return isDeviceAvailable;
        }

        /// <summary>
        /// Returns the open port that answered the ping, or null.
        /// </summary>
        private async Task<SerialPort> GetAvailableSerialPortFromFactory(string portName)
        {
            SerialPort result = null;

            // While the current port is open, it is reused whatever portName is asked for. In that
            // case every queued attempt pings the current device again; otherwise a new port at
            // 115200 baud is created for portName.
            var tempSerialPort = serialPort == null || !serialPort.IsOpen ? new SerialPort(portName, CardsBaudRate) : serialPort;

            if (TryOpenSerialPort(tempSerialPort))
            {
                if (await DeviceDetected(tempSerialPort))
                {
                    result = tempSerialPort;
                }
            }

            // A probed port that did not answer is released, unless it is the port already in use.
            if (result == null && tempSerialPort != serialPort)
            {
                tempSerialPort.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Also returns true for a port that is already open. An open failure is logged and gives
        /// false.
        /// </summary>
        private bool TryOpenSerialPort(SerialPort serialPort)
        {
            bool flagIsPortOpen = true;

            //если это первая попытка открыть порт, пытаемся его открыть. если порт уже открыт, то netframwork 4.8 уже не дает его открыть для обмена
            if (!serialPort.IsOpen)
            {
                try
                {
                    serialPort.Open();
                }
                catch (Exception e)
                {
                    logger.Error(e);
                    flagIsPortOpen = false;
                }
            }

            return flagIsPortOpen;
        }

        private async Task<bool> DeviceDetected([NotNull] SerialPort serialPort)
        {
            bool flagIsDeviceFound = false;

            try
            {
                var tempString = await SendRequestAsync(PingCommandString, serialPort);

                // tempString is not null here, because no reply comes back as an empty string.
                if (tempString.Equals(DeviceFoundString))
                {
                    flagIsDeviceFound = true;
                }
            }
            catch (SystemException e)
            {
                // A port that refuses access, times out or fails to write is not the device, and the
                // search goes on with the next port.
                logger.Error(e);
                flagIsDeviceFound = false;
            }

            return flagIsDeviceFound;
        }

        /// <summary>
        /// Writes commandString plus a line ending and then polls for a reply; if no port is
        /// passed, the shared one is used. It returns the first non-blank chunk present at a poll,
        /// or an empty string once the limit is reached. System errors are logged and rethrown.
        /// </summary>
        public async Task<string> SendRequestAsync([NotNull] string commandString, [CanBeNull] SerialPort serialPort = null, bool isCalledFromNFCProvider = false)
        {
            if (commandString == null)
            {
                throw new ArgumentNullException(nameof(commandString));
            }

            if (serialPort == null)
            {
                serialPort = this.serialPort;
            }

            var stringResult = String.Empty;

            try
            {
                await semaphore.WaitAsync();

                // The baud rate and the 400 ms timeouts are reset on every call. This undoes
                // OpenFingerprintsPort, so fingerprint work must call it again after any text
                // request.
                serialPort.BaudRate = SerialPortHelper.CardsBaudRate;
                serialPort.ReadTimeout = 400;
                serialPort.WriteTimeout = 400;

                //выводим строку
                serialPort.WriteLine(commandString);

                //счётчик таймаута
                var count = 0;

                var flagIsDataNotReceived = true;

                // The loop ends on the first non-blank read or when count reaches exactly 3000.
                // Count grows by 100 per pass whatever the delay, so there are at most 30 passes:
                // about 3 s with the 100 ms delay, about 15 s with 500 ms. Only what has arrived so
                // far is read; nothing arrived reads as empty.
                while (flagIsDataNotReceived)
                {
                    //ждём данные приходя на строку
                    await Task.Delay(isCalledFromNFCProvider ? 100 : 500);

                    //увеличиваем денек таймаута на длительность ожидания
                    count += 100;

                    //пытаемся прочитать запись из потока COM порта
                    stringResult = serialPort.BytesToRead > 0 ? serialPort.ReadExisting() : string.Empty;

                    //если запись не пуста или счётчик выходит за рамки таймаута
                    if (count == 3000 || !string.IsNullOrWhiteSpace(stringResult))
                    {
                        //фиксируем перемнную заморозки
                        flagIsDataNotReceived = false;
                    }
                }
            }
            catch (SystemException e)
            {
                logger.Error(e);
                throw;
            }
            finally
            {
                semaphore.Release();
            }

            return stringResult ?? throw new InvalidOperationException(nameof(stringResult));
        }
        
        #endregion Port Search

        #region Fingerprints methods

        /// <summary>
        /// Puts the shared port in fingerprint mode: 57600 baud and 100 ms timeouts, so each Read
        /// in GetResult waits at most 100 ms. Needs a port from a successful search.
        /// </summary>
        public void OpenFingerprintsPort()
        {
            //выставляем новый бодрейт для ридера
            serialPort.BaudRate = SerialPortHelper.FingerprintsBaudRate;

            serialPort.ReadTimeout = 100;

            serialPort.WriteTimeout = 100;
        }

        /// <summary>
        /// Создаёт пакет
        /// </summary>
        /// <param name="pId"> Идентификатор пакета </param>
        /// <param name="lenth"> Длина посылки (Команда + Данные + Проверка) </param>
        /// <param name="data"> Данные </param>
        /// <returns> Массив байт запроса</returns>
        private byte[] CreatePackage(byte pId, byte[] lenth, byte[] data)
        {
            // Layout is header, adder, pId, lenth bytes, data, then 2 checksum bytes. The extra 3
            // covers pId and the checksum.
            byte[] sendBuffer = new byte[header.Length + adder.Length + lenth.Length + data.Length + 3];

            int index = 0;

            for (int i = 0; i < header.Length; i++)
            {
                sendBuffer[index] = header[i];
                index++;
            }

            for (int i = 0; i < adder.Length; i++)
            {
                sendBuffer[index] = adder[i];
                index++;
            }

            // The checksum is the 16-bit sum of pId, the length bytes and the data bytes, wrapping
            // on overflow. Example: pId 0x01, lenth {0x00, 0x03} and data {0x01} sum to 0x0005.
            ushort sum = pId;

            sendBuffer[index] = pId;
            index++;

            for (int i = 0; i < lenth.Length; i++)
            {
                sendBuffer[index] = lenth[i];

                sum += (ushort)(lenth[i] & 0xFF);

                index++;
            }

            for (int i = 0; i < data.Length; i++)
            {
                sendBuffer[index] = data[i];

                sum += data[i];

                index++;
            }

            // On a little-endian machine, BitConverter gives the low byte first, so walking
            // backwards writes the high byte first: 0x0005 becomes 00 05.
            byte[] sumByte = BitConverter.GetBytes(sum);

            for (int i = sumByte.Length - 1; i >= 0; i--)
            {
                sendBuffer[index] = sumByte[i];

                index++;
            }

            return sendBuffer;
        }

        /// <summary>
        /// Обработчик сообщения
        /// </summary>
        /// <param name="customAnswerSize"></param>
        /// <param name="parseData"> нужно ли парсить "входящий" буфер</param>
        /// <returns></returns>
        public byte[] GetResult(int customAnswerSize, bool parseData = true)
        {
            // Reads exactly customAnswerSize bytes from the shared port. With parseData it checks
            // the header and adder and returns only the data bytes; any mismatch gives an empty
            // array. With parseData false it returns the raw bytes.
            int index;

            bool isDataMissMatched = false;

            byte[] answerBuffer = new byte[0];

            //считываем в тампонный буфер буфер, соответствующий длинне ответа
            byte[] buffer = new byte[customAnswerSize];

            // Each Read blocks up to ReadTimeout and throws TimeoutException if nothing arrives;
            // reads go on until the whole answer is in.
            for (int count = 0; count < customAnswerSize;)
            {
                // Read may return fewer bytes than asked, so count moves by what arrived, and the
                // next read fills in from there.
                count += serialPort.Read(buffer, count, customAnswerSize - count);
            }

            if (parseData)
            {
                index = 0;

                for (; index < header.Length; index++)
                {
                    if (header[index] != buffer[index])
                    {
                        isDataMissMatched = true;
                        break;
                    }
                }

                if (!isDataMissMatched)
                {
                    for (int i = 0; i < adder.Length; i++)
                    {
                        if (adder[i] != buffer[index])
                        {
                            isDataMissMatched = true;
                            break;
                        }
                        index++;
                    }

                    if (!isDataMissMatched)
                    {
                        // Skips the packet id byte that follows the adder.
                        index++;

                        byte byteValueH = buffer[index];

                        index++;

                        byte byteValueL = buffer[index];

                        index++;

                        // The length field arrives high byte first, so the bytes are swapped for
                        // ToInt16 on a little-endian machine, and 2 checksum bytes are subtracted.
                        // Example with 12 bytes: length 00 03 gives 1 data byte, taken from offset
                        // 9.
                        var answerDataLenth = BitConverter.ToInt16(new byte[] { byteValueL, byteValueH }, 0) - 2;

                        // A length below 2 gives an empty result rather than a negative array
                        // size.
                        answerDataLenth = answerDataLenth > 0 ? answerDataLenth : 0;

                        answerBuffer = new byte[answerDataLenth];

                        for (int i = 0; i < answerDataLenth; i++)
                        {
                            answerBuffer[i] = buffer[index];

                            index++;
                        }
                        index++;
                    }
                }
            }
            else
            {
                answerBuffer = buffer;
            }

            return answerBuffer ?? throw new InvalidOperationException(nameof(answerBuffer));
        }

        /// <summary>
        /// Requires OpenFingerprintsPort to have run. Sends one packet, waits delay ms, then reads
        /// the fixed 12-byte answer and returns its data bytes.
        /// </summary>
        public async Task<byte[]> SendRequestAsync(byte PID, [NotNull] byte[] lenth, [NotNull] byte[] data, int delay = 250)
        {
            if (lenth == null)
            {
                throw new ArgumentNullException(nameof(lenth));
            }

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            byte[] buffer = new byte[0];

            // Wait blocks its thread, so the whole exchange runs on a pool thread rather than
            // the caller's.
            await Task.Run(async () =>
            {
                try
                {
                    semaphore.Wait();

                    //формируем пакет и отправляем массив в порт
                    var sendBuffer = CreatePackage(PID, lenth, data);

                    serialPort.Write(sendBuffer, 0, sendBuffer.Length);

                    await Task.Delay(delay);

                    //обрабытываем полученные данные
                    buffer = GetResult(SerialPortHelper.CustomFingerprintsAnswerLength);
                }
                catch (TimeoutException e)
                {
                    logger.Error(e);
                    // After a timeout, fingerprint settings are applied again and the call returns
                    // an empty array instead of throwing.
                    OpenFingerprintsPort();
                }
                catch (SystemException e)
                {
                    logger.Error(e);
                    throw;
                }
                finally
                {
                    semaphore.Release();
                }
            });

            return buffer ?? throw new InvalidOperationException(nameof(buffer));
        }

        /// <summary>
        /// Reads length raw bytes without the semaphore or frame checks. Any failure, including a
        /// timeout, is logged and gives an empty array.
        /// </summary>
        public byte[] ReadBuffer(int length)
        {
            var buffer = new byte[0];
            try
            {
                buffer = GetResult(length, false);
            }
            catch (Exception e)
            {
                logger.Error(e);
            }

            return buffer ?? throw new InvalidOperationException(nameof(buffer));
        }

        #endregion Fingerprints methods

        /// <summary>
        /// Closes and disposes the shared port if a search ever set one.
        /// </summary>
        public void Dispose()
        {
            serialPort?.Close();

            serialPort?.Dispose();

            GC.SuppressFinalize(this);
        }
    }
}
