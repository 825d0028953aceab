/*
 * Shared constants: API route paths, an event aggregator message name, the main region name and a
 * security key, plus a table that maps run-mode names to service base addresses.
 */
using System.Collections.Generic;

namespace AccessMonitorDataManager.Models
{
    public class Constants
    {
        #region Routes
        public const string EmployeesUri = "/v3/GetEmployees/";
        public const string NFCPasswordUri = "/v3/GetNFCPassword/";
        public const string SetFingerprintsUri = "/v3/SetFingerprints/";
        public const string SetRFIDCard = "v3/SetRfidCard/";
        public const string GenerateNewNfc = "v3/GenerateNewNfc/";
        public const string GetUserHubsUri = "v3/GetUserHubs/";
        #endregion

        #region EventAggregators
        public const string OpenSettingsMessage = "OpenSettings";
        #endregion

        /// <summary>
        /// UriSelector indexes this with the RunMode setting, so keys must match that value
        /// exactly; the default comparer is case-sensitive and an unknown name throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, string> GetUriByRunModeName
            = new Dictionary<string, string>
            {
                ["DEBUG"] = "http://localhost:51667", // Dev Debug Local
                ["TEST"] = "http://203.0.113.10:27720", // Prod Debug
                ["PRODUCTION"] = "https://www.access-service.example"
            };

        public const string MainRegionName = "MainRegion";

        #region Security

        public const string Key = "YOUR_KEY_HERE";

        #endregion
    }
}
