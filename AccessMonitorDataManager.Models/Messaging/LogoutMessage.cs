/*
 * Logout notification payload with one read-only flag, fixed at construction, marking whether the
 * main view model sent it.
 */
namespace AccessMonitorDataManager.Models.Messaging
{
    public class LogoutMessage
    {
        public LogoutMessage(bool isFromMainViewModel)
        {
            IsFromMainViewModel = isFromMainViewModel;
        }

        public bool IsFromMainViewModel { get; }
    }
}
