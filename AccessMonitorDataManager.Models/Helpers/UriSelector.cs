using System;
using System.Configuration;
using NullGuard;

namespace AccessMonitorDataManager.Models.Helpers
{
    [NullGuard(ValidationFlags.AllPublic)]
    public static class UriSelector
    {
        /// <summary>
        /// Builds a new Uri on every read from the entry of the run mode that the "RunMode" setting
        /// names, PRODUCTION when none is set.
        /// </summary>
        public static Uri GetUriBasedOnRunMode
            => new Uri(Constants.GetUriByRunModeName[ConfigurationManager.AppSettings["RunMode"] ?? "PRODUCTION"]);
    }
}
