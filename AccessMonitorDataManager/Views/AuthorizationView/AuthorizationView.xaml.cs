namespace AccessMonitorDataManager.Views.AuthorizationView
{
    using System;
    using ViewModels;

    /// <summary>
    /// Sign-in screen; made by the region through the container with its view model.
    /// </summary>
    public partial class AuthorizationView
    {
        public AuthorizationView(AuthorizationViewModel viewModel)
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
