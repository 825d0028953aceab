using System.Windows;

namespace AccessMonitorDataManager
{
    /// <summary>
    /// Starts the bootstrapper, which creates and shows the shell.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            new Bootstrapper().Run();
        }
    }
}
