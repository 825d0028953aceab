/*
 * Prism pub-sub event whose subscribers receive a LogoutMessage payload.
 */
using Prism.Events;

namespace AccessMonitorDataManager.Models.Messaging.PubSubEvents
{
    public class LogoutEvent : PubSubEvent<LogoutMessage>
    {
    }
}
