using AccessMonitorDataManager.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    /// <summary>
    /// Провайдер для NFC карт
    /// </summary>
    public class NFCProvider : INFCProvider
    {
        /// <summary>
        /// Помощник Serial-порта
        /// </summary>
        private readonly SerialPortHelper serialPortHelper;

        /// <summary>
        /// Код заголовка данных для UTF-8 строки
        /// </summary>
        private const string AccessCardString = "accesscard://";

        /// <summary>
        /// Строка успешного выполнения операции
        /// </summary>
        private const string SuccessOperationString = "R_T";

        /// <summary>
        /// Строка запроса данных установки пароля на карту
        /// </summary>
        private const string SetPasswordCommandString = "C_SPWDD";

        /// <summary>
        /// Строка запроса данных записи строки
        /// </summary>
        private const string WriteDataCommandString = "C_WRCDD";

        /// <summary>
        /// Строка запроса данных состояния карты
        /// </summary>
        private const string CardStateCommandString = "C_GFRM";

        /// <summary>
        /// Строка запроса данных форматирования карты
        /// </summary>
        private const string FormatNDEFCommandString = "C_FRND";

        /// <summary>
        /// Строка запроса данных шифрования карты
        /// </summary>
        private const string EncryptCommandString = "C_ENCR";

        /// <summary>
        /// Строка запроса данных дешифрования карты
        /// </summary>
        private const string DecryptCommandString = "C_DECR";

        /// <summary>
        /// Строка параметров состояния заводской карты
        /// </summary>
        private const string FactoryStateString = "R_FACT";

        /// <summary>
        /// Строка параметров состояния NDEF-формата карты
        /// </summary>
        private const string NDEFFormatStateString = "R_NDEF";

        /// <summary>
        /// Строка параметров состояния карты с защитой паролем
        /// </summary>
        private const string PasswordProtectedStateString = "R_PROT";

        /// <summary>
        /// Строка параметров состояния неизвестной карты или её отсутствия
        /// </summary>
        private const string UnknownCardOrNotExistStateString = "R_UNKN";

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public NFCProvider(SerialPortHelper serialPortHelper)
        {
            // The provider cannot work without the port helper, so a missing one fails here rather
            // than on the first request.
            if (serialPortHelper == null)
                throw new ArgumentNullException(nameof(serialPortHelper), "[NullGuard] serialPortHelper is null.");

            this.serialPortHelper = serialPortHelper;
        }

        /// <summary>
        /// Ищем устройства
        /// </summary>
        public async Task<bool> FindDevice() => await serialPortHelper.IsDeviceAvailable();

        /// <summary>
        /// Запись строки на карту
        /// </summary>
        /// <param name="writingData">Записываемый код</param>
        /// <param name="password">Пароль установки защиты на карту</param>
        /// <param name="token">Токен отмены запроса</param>
        /// <returns>Успешность выполнения операции</returns>
        public async Task<bool> WriteDataOnCard(string writingData, ulong password, CancellationToken token)
        {
            // The code is checked before any command is sent, so a null value never reaches the
            // card.
            if (writingData == null)
                throw new ArgumentNullException(nameof(writingData), "[NullGuard] writingData is null.");

            var isSuccess = false;

            // The password command is always sent first. If the device does not answer with the
            // success string, no state query or write is attempted and the result is false.
            var result = await SetCardPassword(password);
            if (result.Equals(SuccessOperationString))
            {
                // The card's state decides the route. A factory card is formatted to NDEF first,
                // and a protected card is decrypted first. Every route ends with write then
                // encrypt, and each step runs only if the previous one answered with the success
                // string.
                result = await serialPortHelper.SendRequestAsync(CardStateCommandString, null, true);

                // Stays empty for any state reply not listed below, so an unexpected reply gives
                // false.
                var data = string.Empty;
                switch (result)
                {
                    case FactoryStateString:
                        data = await FormatNDEFCard();
                        if (data.Equals(SuccessOperationString))
                        {
                            data = await WriteCodeCard(writingData);
                            if (data.Equals(SuccessOperationString))
                            {
                                data = await EncryptCard();
                            }
                        }
                        break;
                    case NDEFFormatStateString:
                        data = await WriteCodeCard(writingData);
                        if (data.Equals(SuccessOperationString))
                        {
                            data = await EncryptCard();
                        }
                        break;
                    case PasswordProtectedStateString:
                        data = await DecryptCard();
                        if (data.Equals(SuccessOperationString))
                        {
                            data = await WriteCodeCard(writingData);
                            if (data.Equals(SuccessOperationString))
                            {
                                data = await EncryptCard();
                            }
                        }
                        break;
                    // With no card or an unknown card, the whole sequence restarts, including the
                    // password command. It repeats until a card is found or the token is
                    // cancelled. Each retry adds one more level of recursion.
                    case UnknownCardOrNotExistStateString:
                        if (!token.IsCancellationRequested)
                        {
                            // Only this branch sets the result directly. Here data stays empty, so
                            // the check below cannot overwrite it.
                            isSuccess = await WriteDataOnCard(writingData, password, token);
                        }
                        break;
                }

                // Success requires the last step of the route to return the success string.
                if (data.Equals(SuccessOperationString))
                    isSuccess = true;
            }
            return isSuccess;
        }

        /// <summary>
        /// Запись строки на карту
        /// </summary>
        /// <param name="writingData">Записываемый код</param>
        /// <returns>Успешность выполнения операции</returns>
        private async Task<string> WriteCodeCard(string writingData)
        {
            var resultString = $"{AccessCardString}{writingData}";
            var resultStringLength = resultString.Length;
            // The length is sent in hex, padded to two digits, so 15 becomes "0F". Lengths above
            // 255 produce three digits.
            var lengthString = string.Format("{0,0:X2}", resultStringLength); //Длина строки
            var xorByte = 0; //Хеш-сумма
            var resultData = string.Empty;

            for (var i = 0; i < resultStringLength; i++)
            {
                // Only the low byte of each character is kept and sent as two hex digits. A
                // character above 0xFF loses its high byte.
                var byteData = (byte)resultString[i];
                resultData += string.Format("{0,0:X2}", byteData); //UTF-8 символ
                // The checksum is the XOR of every sent byte, including the prefix, and it is
                // appended as two hex digits.
                xorByte ^= byteData;
            }

            var xorString = string.Format("{0,0:X2}", xorByte);
            var commandString = $"{WriteDataCommandString}_{lengthString}{resultData}{xorString}"; //Строка запроса

            return await serialPortHelper.SendRequestAsync(commandString, null, true);
        }

        /// <summary>
        /// Шифрование карты
        /// </summary>
        /// <returns>Успешность выполнения операции</returns>
        private async Task<string> EncryptCard() => await serialPortHelper.SendRequestAsync(EncryptCommandString, null, true);

        /// <summary>
        /// Дешифрование карты
        /// </summary>
        /// <returns>Успешность выполнения операции</returns>
        private async Task<string> DecryptCard() => await serialPortHelper.SendRequestAsync(DecryptCommandString, null, true);

        /// <summary>
        /// Форматирование карты в NDEF формат
        /// </summary>
        /// <returns>Успешность выполнения операции</returns>
        private async Task<string> FormatNDEFCard() => await serialPortHelper.SendRequestAsync(FormatNDEFCommandString, null, true);

        /// <summary>
        /// Установка пароля на карте
        /// </summary>
        /// <param name="password">Пароль установки защиты на карту</param>
        /// <returns>Успешность выполнения операции</returns>
        private async Task<string> SetCardPassword(ulong password)
        {
            // The password is written in hex, padded to whole bytes. 0x1234 becomes "1234", 0xABC
            // becomes "0ABC", and zero becomes "00".
            var passwordString = string.Format("{0,0:X}", password);
            passwordString = passwordString.PadLeft(passwordString.Length + passwordString.Length % 2, '0');
            // The byte count is half the number of hex digits. For 0x1234 and 0xABC it is 2.
            var passwordStringLength = passwordString.Length / 2;
            // Unlike the write command, the length is sent as two decimal digits, so 2 becomes
            // "02".
            var dataLength = string.Format("{0,0:D2}", passwordStringLength); //Размер данных пароля
            byte xorByte = 0; //Хеш-сумма
            for (var i = 0; i < passwordStringLength; i++)
            {
                // XORs the lowest bytes, up to the byte count. For 0x1234 the result is 0x34 ^
                // 0x12 = 0x26.
                xorByte ^= (byte)(password >> ((8 * i)));
            }

            // The checksum is sent as two hex digits, so a value of 0x05 is sent as "05".
            var xorString = string.Format("{0,0:X2}", xorByte);
            var commandString = $"{SetPasswordCommandString}_{dataLength}{passwordString}{xorString}"; //Строка запроса

            return await serialPortHelper.SendRequestAsync(commandString, null, true);
        }
    }
}
