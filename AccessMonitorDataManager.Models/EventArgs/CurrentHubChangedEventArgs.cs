using NullGuard;
using System;

namespace AccessMonitorDataManager.Models.EventArgs
{
    /// <summary>
    /// Event Args для передачи информации об удачной попытке переключения workHub'a
    /// </summary>
    [NullGuard(ValidationFlags.AllPublic)]
    public class CurrentHubChangedEventArgs : System.EventArgs
    {
        private readonly Hub newHub;

        /// <summary>
        /// NullGuard rejects a null hub, so NewHub is never null.
        /// </summary>
        public CurrentHubChangedEventArgs(Hub hub)
        {
            newHub = hub;
        }

        public Hub NewHub => newHub;
    }
}
