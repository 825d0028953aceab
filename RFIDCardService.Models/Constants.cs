/*
 * Shared constants: date and time format patterns, session and claim key names, configuration and
 * settings key names, a header name, an authentication scheme name, event sort keys and a mail
 * subject pattern.
 */
namespace RFIDCardService.Models
{
    public class Constants
    {
        /// <summary>
        /// The backslashes make each slash a literal character instead of the culture's date
        /// separator, so output is two-digit day, two-digit month and four-digit year in every
        /// culture.
        /// </summary>
        public const string DateTimeFormat = @"dd\/MM\/yyyy";
        /// <summary>
        /// Runs from the year through milliseconds with no separators. FingerprintResponse formats
        /// its Timestamp with this pattern under the invariant culture.
        /// </summary>
        public const string DateTimeFormatFingerprints = @"yyyyMMddHHmmssfff";
        public const string UserId = "UserId";
        public const string TenantId = "TenantId";
        public const string OlsonDatabaseId = "OlsonDatabaseId";
        /// <summary>
        /// The colons are escaped so they are emitted as literal characters.
        /// </summary>
        public const string TimeFormat = @"hh\:mm\:ss";
        public const uint MaxPassValue = 9999;
        public const string CurrentCultureSessionKey = "CurrentCulture";
        public const string EventSortOrderSessionKey = "EventSortOrder";

        public const string CaptchaResponseKey = "g-recaptcha-response";
        
        /// <summary>
        /// Key names looked up in configuration, which are separate from the stored settings keys
        /// below.
        /// </summary>
        public class WebConfig
        {
            public const string IsStgServerKey = "isStgServer";
            public const string ItemsPerPageKey = "itemsPerPage";
            public const string DaysBeforeApiClientDisabled = "daysBeforeApiClientDisabled";
            public const string ExpirationApiClientEmailPath = "expirationApiClientEmailPath";
            public const string FingerprintsCountPerRequestKey = "fingerprintsCountPerRequest";
            public const string NFCPassword = "nfcPassword";
            public const string DefaultExpireAccessDeviceMinutes = "defaultExpireAccessDeviceMinutes";
            public const string MaxPasswordValueKey = "maxPasswordValue";
            public const string EnableNotificationsKey = "enableEmailNotifications";
            public const string MinimumWorkingTimeHoursKey = "minimumWorkingTimeHours";
            public const string CaptchaSecretKey = "reCAPTCHASecretKey";
            public const string CaptchaSiteKey = "reCAPTCHASiteKey";
            public const string reCAPTCHAEnabledKey = "reCAPTCHAEnabled";
            public const string CriticalRtcLevelKey = "criticalRtcLevel";
        }

        /// <summary>
        /// Key names for stored settings. The NFC password key here differs in casing from the one
        /// in WebConfig, so the two are distinct strings.
        /// </summary>
        public class SettinksKeys
        {
            public const string NFCPassword = "NfcPassword";
            public const string ExpiredAccessDeviceMinutesKey = "ExpiredAccessDeviceMinutes";
        }

        public class CommonHeaders
        {
            public const string AuthenticationHeaserKey = "X-Authentication";
        }

        public const string CallabexAuthenticationScheme = "callabex";

        /// <summary>
        /// Each descending key is its ascending key with a "_desc" suffix.
        /// </summary>
        public class EventSortOrder
        {
            public const string Date = "date";
            public const string DateDesc = "date_desc";
            public const string AccessGranted = "accessgranted";
            public const string AccessGrantedDesc = "accessgranted_desc";
        }

        /// <summary>
        /// Takes three positional arguments for string.Format: the first two are separated by a
        /// space, and the third follows a colon and a space.
        /// </summary>
        public const string MailSubjectPattern = "{0} {1}: {2}";
        public const string HashKey = "HASH_KEY_PLACEHOLDER";
    }
}
