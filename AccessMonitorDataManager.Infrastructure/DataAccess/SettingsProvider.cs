using AccessMonitorDataManager.Infrastructure.Extensions;
using AccessMonitorDataManager.Infrastructure.Properties;
using AccessMonitorDataManager.Models;
using RFIDCardService.Core.Validation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    /// <summary>
    /// Login, user id and token live in user settings; tenant ids live in a separate file keyed by
    /// user id.
    /// </summary>
    public class SettingsProvider : ISettingsProvider
    {
        private const string CurrentHubsFileName = "HubsCache.tmp";

        //склаываем  в файл AppData\Company\AppName hubs-ов, которыми пользовалось приложение
        private string GetCurrentHubsFilePath()
        {
            // The path is LocalApplicationData\company\entry assembly name\HubsCache.tmp. The file
            // is per Windows account, while its entries are per user id.
            var companyName = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).CompanyName;

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                companyName, Assembly.GetEntryAssembly().GetName().Name, CurrentHubsFileName);
        }

        public void SetupToken([NotNull] Token token)
        {
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            string protectedToken = JsonConvert.SerializeObject(token).Protect();

            Settings.Default.ProtectedToken = protectedToken;
            Settings.Default.Save();
        }

        public Token GetToken()
        {
            Token token = null;

            string protectedToken = Settings.Default.ProtectedToken;

            // The empty text left by ClearToken means no token, so null is returned.
            if (!string.IsNullOrWhiteSpace(protectedToken))
            {
                token = JsonConvert.DeserializeObject<Token>(protectedToken.Unprotect());
            }

            return token;
        }

        public void ClearToken()
        {
            Settings.Default.ProtectedToken = string.Empty;
            Settings.Default.Save();
        }

        public string GetUserId()
        {
            // Only null throws; after ClearUserId the empty string is returned.
            return Settings.Default.UserId ?? throw new InvalidOperationException(nameof(Settings.Default.UserId));
        }

        public void SetupUserId(string userId)
        {
            if (userId == null)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            Settings.Default.UserId = userId;
            Settings.Default.Save();
        }

        public void ClearUserId()
        {
            Settings.Default.UserId = string.Empty;
            Settings.Default.Save();
        }

        public void SetupTenantId(short id)
        {
            UpdateHubsCache(id);
        }

        public void ClearTenantId()
        {
            // 0 marks a cleared tenant, but GetTenantId also returns 0 for a missing file or user,
            // so the two look the same.
            UpdateHubsCache(0);
        }

        public string GetLogin()
        {
            return Settings.Default.Login ?? throw new InvalidOperationException(nameof(Settings.Default.Login));
        }

        public void SetupLogin(string user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            Settings.Default.Login = user;
            Settings.Default.Save();
        }

        /// <summary>
        /// The cache maps each user id to a tenant id, stored as protected JSON, and the whole file
        /// is rewritten on every update. A null UserId makes GetUserId throw.
        /// </summary>
        private void UpdateHubsCache(short newTenantId)
        {
            string fullPath = GetCurrentHubsFilePath();

            string currentUserId = GetUserId();

            //если файла с hubs-ами нет, то мы создаём его с единственным узнанным на данный момент hub-ом
            if (!File.Exists(fullPath))
            {
                var cache = new Dictionary<string, short>
                {
                    { currentUserId, newTenantId }
                };

                var tempProtectedString = JsonConvert.SerializeObject(cache).Protect();

                Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                File.WriteAllText(fullPath, tempProtectedString);

                return;
            }

            //если такой файл нашёлся, мы его считываем
            var protectedUserHubs = File.ReadAllText(fullPath);

            //расшифровываем
            string unprotectedJsonData = protectedUserHubs.Unprotect();

            //десериализуем
            Dictionary<string, short> dataCache = JsonConvert.DeserializeObject<Dictionary<string, short>>(unprotectedJsonData);

            //проверяем наличие тукущего userId в расшифроанном списке
            if (dataCache.ContainsKey(currentUserId))
            {
                //если текущий ключ есть в файле с hubs-ами, мы заменяем его на новый. Возможно, это костыль и не нужно заменять просто потому, что он мог сменить хаб.
                //но из-за чего сотрудник получал просто пустой список, не понятно. так что пусть будет такая логика
                dataCache[currentUserId] = newTenantId;
            }
            else
            {
                //если  current user id не нашелся в файле, то добавляем его
                dataCache.Add(currentUserId, newTenantId);
            }

            //сериализовыаем обратно в json data cache
            unprotectedJsonData = JsonConvert.SerializeObject(dataCache);

            //защищаем
            unprotectedJsonData = unprotectedJsonData.Protect();

            //записываем обратно в файл
            File.WriteAllText(fullPath, unprotectedJsonData);
        }

        //извлекаем информацию о текущем хабе из файла со всеми пользователями
        public short GetTenantId()
        {
            // Stays 0 when the file, the dictionary or the user entry is missing.
            var currentTenant = (short)0;

            var currentUserId = GetUserId();

            var currentHubsFilePath = GetCurrentHubsFilePath();

            if (File.Exists(currentHubsFilePath))
            {
                var protectedUserHubs = File.ReadAllText(currentHubsFilePath);

                var userHubs = JsonConvert.DeserializeObject<Dictionary<string, short>>(protectedUserHubs.Unprotect());

                if (userHubs != null && userHubs.ContainsKey(currentUserId))
                {
                    currentTenant = userHubs[currentUserId];
                }
            }

            return currentTenant;
        }
    }
}
