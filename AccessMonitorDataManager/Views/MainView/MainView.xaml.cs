/*
 * Code-behind for the main view: it sets the view model as DataContext, shows the application
 * version, and keeps a FocusTabNavigation visual state in step with what the view model displays.
 * The Loaded event and three view-model property changes call UpdateFocusState, which picks a
 * state name. The state group's change handler, OnCurrentStateChanged, then moves focus to the
 * matching control and logs the state name.
 */
namespace AccessMonitorDataManager.Views.MainView
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Infrastructure.Core.Interfaces;
    using ViewModels;

    ///<summary>
    /// Interaction logic for MainView.xaml
    ///</summary>
    public partial class MainView
    {
        private readonly ILogger logger;
        private readonly MainViewModel viewModel;

        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters",
            MessageId = "System.Windows.Controls.TextBlock.set_Text(System.String)")]
        public MainView(MainViewModel viewModel, ILogger logger)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel), "viewModel is null.");
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger), "logger is null.");
            }

            InitializeComponent();
            DataContext = viewModel;
            this.viewModel = viewModel;
            this.logger = logger;
            VersionTextBlock.Text = $"v. {Application.Current.MainWindow.GetType().Assembly.GetName().Version}";

            // Runs on every arrival of the view; the view model decides what to load.
            Loaded += (sender, e) =>
            {
                // The command gets no parameter; focus is set after it so it matches whatever the
                // command changed.
                viewModel.OnLoadedCommand.Execute(null);
                UpdateFocusState();
            };
            // The view model keeps a reference to this view through this handler for as long as
            // the view model lives.
            viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three properties bear on the focus state; every other change is ignored.
            if (e.PropertyName == nameof(MainViewModel.IsFingerprintListVisible)
                || e.PropertyName == nameof(MainViewModel.IsQRCodeVisible)
                || e.PropertyName == nameof(MainViewModel.OperationState))
            {
                // The device raises its states from pool threads; the visual state moves on the
                // view's own thread.
                if (Dispatcher.CheckAccess())
                {
                    UpdateFocusState();
                }
                else
                {
                    Dispatcher.BeginInvoke((Action)UpdateFocusState);
                }
            }
        }

        /// <summary>
        /// Moves the FocusTabNavigation group to the state of what the view model shows; the group's
        /// handler then moves the focus.
        /// </summary>
        private void UpdateFocusState()
        {
            // The order is a priority: if the list and the QR code are both visible, the result is
            // FingerprintListState, and OperationState applies only when neither is shown.
            string stateName = viewModel.IsFingerprintListVisible ? "FingerprintListState"
                : viewModel.IsQRCodeVisible ? "QRCodeState"
                : viewModel.OperationState != Models.OperationState.None ? "OperationState"
                : "DefaultState";

            // The group is declared on the root grid, the content of this control.
            VisualStateManager.GoToElementState((FrameworkElement)Content, stateName, false);
        }

        /// <summary>
        /// Runs after the state group switches, including the switches UpdateFocusState makes.
        /// </summary>
        private void OnCurrentStateChanged(object sender, VisualStateChangedEventArgs e)
        {
            // Focus is queued rather than set inside the state change, and Send priority runs it
            // ahead of other queued dispatcher work.
            Action action = () =>
            {
                // A state name not listed here changes no focus but is still logged.
                switch (e.NewState.Name)
                {
                    case "DefaultState":
                        UpdateButton.Focus();
                        break;

                    case "FingerprintListState":
                        FingerprintListControl.FingerListItemsControl.Focus();
                        break;

                    case "QRCodeState":
                        QRCodeUserControl.Focus();
                        break;

                    case "OperationState":
                        ParcerControl.FingerprintControl.CancelButton.Focus();
                        break;
                }

                logger.Info(e.NewState.Name);
            };
            Dispatcher.BeginInvoke(DispatcherPriority.Send, action);
        }
    }
}
