namespace AccessMonitorDataManager.Views.SettingsView
{
    using System;
    using ViewModels;

    /// <summary>
    /// Settings screen: the hub choice and log out; made by the region through the container.
    /// </summary>
    public partial class SettingsView
    {
        public SettingsView(SettingsViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel), "viewModel is null.");
            }

            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
