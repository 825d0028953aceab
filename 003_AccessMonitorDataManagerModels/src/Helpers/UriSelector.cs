using System;
using NullGuard;

namespace AccessMonitorDataManager.Models.Helpers
{
    [NullGuard(ValidationFlags.AllPublic)]
    public static class UriSelector
    {
        /// <summary>
        /// Builds a new Uri from the PRODUCTION entry on every read.
        /// </summary>
        public static Uri GetUriBasedOnRunMode
            => new Uri(Constants.GetUriByRunModeName["PRODUCTION"]);
    }
}
