/*
 * Keeps a hub choice apart from the hub in use until it is saved. OnNavigatedTo copies the current
 * hub into SelectedHub, SaveCommand writes it back through the hubs provider, and IsChanged
 * compares the two. IsChanged decides both whether Save is enabled and whether Back asks before
 * leaving. LogOut only calls the authorize service and does not navigate from here.
 */
using System;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Regions;
using AccessMonitorDataManager.Infrastructure.Core.Interfaces.Dialogs;
using AccessMonitorDataManager.Infrastructure.DataAccess;
using AccessMonitorDataManager.Infrastructure.DataAccess.Interfaces;
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.Models.Enums;

namespace AccessMonitorDataManager.ViewModels
{
    /// <summary>Модель для представления настроек: выбор хаба и выход</summary>
    public sealed class SettingsViewModel : ViewModel
    {
        private readonly IHubsProvider hubsProvider;
        private readonly IAuthorizeService authorizeService;
        private readonly IRegionManager regionManager;
        private readonly ISaveChangesDialog saveChangesDialog;

        private Hub selectedHub;

        public SettingsViewModel(IHubsProvider hubsProvider, IAuthorizeService authorizeService, IRegionManager regionManager, ISaveChangesDialog saveChangesDialog)
        {
            if (hubsProvider == null) { throw new ArgumentNullException(nameof(hubsProvider)); }
            if (authorizeService == null) { throw new ArgumentNullException(nameof(authorizeService)); }
            if (regionManager == null) { throw new ArgumentNullException(nameof(regionManager)); }
            if (saveChangesDialog == null) { throw new ArgumentNullException(nameof(saveChangesDialog)); }

            this.hubsProvider = hubsProvider;
            this.authorizeService = authorizeService;
            this.regionManager = regionManager;
            this.saveChangesDialog = saveChangesDialog;

            // Prism re-queries IsChanged only when RaiseCanExecuteChanged is called, which is why
            // the SelectedHub setter and SaveCommandExecute call it.
            SaveCommand = new DelegateCommand(SaveCommandExecute, () => IsChanged);
            BackCommand = new DelegateCommand(BackCommandExecute);
            LogOutCommand = new DelegateCommand(() => this.authorizeService.LogOut());
        }

        /// <summary>Хабы текущего пользователя</summary>
        public ReadOnlyObservableCollection<Hub> Hubs => hubsProvider.Hubs;

        /// <summary>Выбранный, ещё не сохранённый хаб</summary>
        public Hub SelectedHub
        {
            get => selectedHub;
            set
            {
                SetProperty(ref selectedHub, value);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand SaveCommand { get; }

        public DelegateCommand BackCommand { get; }

        public DelegateCommand LogOutCommand { get; }

        /// <summary>
        /// A null selection counts as unchanged, so clearing the selection disables Save and lets
        /// Back leave without asking.
        /// </summary>
        private bool IsChanged => SelectedHub != null && SelectedHub != hubsProvider.GetCurrentHub();

        /// <summary>
        /// Each arrival starts from the hub in use.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            SelectedHub = hubsProvider.GetCurrentHub();
        }

        private void SaveCommandExecute()
        {
            hubsProvider.SelectHub(SelectedHub);
            // Re-queried after saving so that Save turns off once the provider reports the saved
            // hub as current.
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A choice not saved is asked about first: Yes saves it, Canceled drops it.
        /// </summary>
        private async void BackCommandExecute()
        {
            if (IsChanged)
            {
                var result = await saveChangesDialog.ShowAsync(AccessMonitorDataManager.Resources.Resources.SaveChangesString);
                // Any result other than Yes leaves the choice unsaved, not only Canceled.
                // Navigation still follows, and the next arrival resets SelectedHub to the hub in
                // use.
                if (result.OperationResult == OperationResult.Yes)
                {
                    SaveCommandExecute();
                }
            }

            // Reached on every path, so Back always leaves the settings once any question has been
            // answered.
            regionManager.RequestNavigate(Constants.MainRegionName, new Uri(ViewsNames.MainViewName, UriKind.Relative));
        }
    }
}
