using System;

namespace AccessMonitorDataManager.Infrastructure.Tests
{
    /// <summary>
    /// SettingsProvider names its folder after the entry assembly, which a test domain lacks:
    /// running this assembly's empty Main once makes it the domain's entry assembly, as the
    /// program's own exe is.
    /// </summary>
    public static class EntryAssembly
    {
        private static readonly object Gate = new object();

        public static void Main()
        {
        }

        public static void Set()
        {
            lock (Gate)
            {
                if (System.Reflection.Assembly.GetEntryAssembly() == null)
                {
                    AppDomain.CurrentDomain.ExecuteAssembly(typeof(EntryAssembly).Assembly.Location);
                }
            }
        }
    }
}
