using System;
using System.Threading;
using System.Threading.Tasks;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    /// <summary>
    /// Провайдер для RFID карт
    /// </summary>
    public class RFIDCardProvider : IRFIDCardProvider
    {
        /// <summary>
        /// Помощник Serial-порта
        /// </summary>
        private readonly SerialPortHelper serialPortHelper;

        /// <summary>
        /// Строка запроса данных чтения карты
        /// </summary>
        private const string ReadRFIDCardCommadString = "C_RFID";

        /// <summary>
        /// Строка необходимого параметра карты
        /// </summary>
        private const string RFIDCardParametrString = "R_TD_03";

        /// <summary>
        /// Текущий код карты
        /// </summary>
        private string currentCardHash;

        /// <summary>
        /// Текущий код карты
        /// </summary>
        public string CurrentCardHash
        {
            // Reading before a value has been assigned throws. RFIDCardCodeRead assigns an empty
            // string first.
            get
            {
                if (currentCardHash == null)
                    throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AccessMonitorDataManager.Infrastructure.DataAccess.RFIDCardProvider::CurrentCardHash()' is null.");

                return currentCardHash;
            }
            set
            {
                // Null is rejected, so "no card yet" is represented by an empty string.
                if (value == null)
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AccessMonitorDataManager.Infrastructure.DataAccess.RFIDCardProvider::CurrentCardHash()' to null.");

                currentCardHash = value;
            }
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public RFIDCardProvider(SerialPortHelper serialPortHelper)
        {
            if (serialPortHelper == null)
                throw new ArgumentNullException(nameof(serialPortHelper), "[NullGuard] serialPortHelper is null.");

            this.serialPortHelper = serialPortHelper;
        }

        /// <summary>
        /// Ищем устройства
        /// </summary>
        public async Task<bool> FindDevice() => await serialPortHelper.IsDeviceAvailable();

        /// <summary>
        /// Чтение карты
        /// </summary>
        /// <param name="token">Токен отмены запроса</param>
        /// <returns>Код карты</returns>
        public async Task<string> RFIDCardCodeRead(CancellationToken token)
        {
            // Clears the previous code so that the loop condition waits for a new read.
            CurrentCardHash = string.Empty;

            // Polls without any delay between requests. When cancelled it returns an empty string,
            // not the last card.
            do
            {
                // The helper is called with its last argument set to false, where the card-writing
                // requests use true.
                var result = await serialPortHelper.SendRequestAsync(ReadRFIDCardCommadString, null, false);
                // A valid reply begins with the 7-character tag and is followed by a 6-character
                // code; a shorter reply is polled again.
                if (result.Length > 12 && result.Substring(0, 7).Equals(RFIDCardParametrString))
                    CurrentCardHash = result.Substring(7, 6);
            }
            while (string.IsNullOrEmpty(CurrentCardHash) && !token.IsCancellationRequested);

            return CurrentCardHash;
        }
    }
}
