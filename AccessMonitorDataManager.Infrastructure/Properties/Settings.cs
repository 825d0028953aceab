using System.Configuration;

namespace AccessMonitorDataManager.Infrastructure.Properties
{
    /// <summary>
    /// User settings of the infrastructure: the protected token, the user id, the login and the
    /// serial port last used. Each is empty by default and is stored by Save().
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ProtectedToken
        {
            get { return (string)this[nameof(ProtectedToken)]; }
            set { this[nameof(ProtectedToken)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserId
        {
            get { return (string)this[nameof(UserId)]; }
            set { this[nameof(UserId)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Login
        {
            get { return (string)this[nameof(Login)]; }
            set { this[nameof(Login)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastUsedPort
        {
            get { return (string)this[nameof(LastUsedPort)]; }
            set { this[nameof(LastUsedPort)] = value; }
        }
    }
}
