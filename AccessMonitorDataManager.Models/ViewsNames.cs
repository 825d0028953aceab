/*
 * String names of the authorization, settings and main views, kept as constants for view lookup.
 */
namespace AccessMonitorDataManager.Models
{
    public class ViewsNames
    {
        public const string AuthorizationViewName
            = "AuthorizationView";

        public const string SettingsViewName = "SettingsView";

        public const string MainViewName = "MainView";
    }
}
