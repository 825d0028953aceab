/*
 * View model for a login screen. It gets the previous login from the authorize service and listens
 * for its state changes, blanking Login when the state becomes NotAuthorized. AuthorizeCommand is
 * enabled only while both Login and Password are non-empty; each setter asks the command to
 * recheck this. Running the command shows a busy flag and checks the connection. It then calls the
 * service and, on success, navigates to the main view and wipes the password; otherwise it raises
 * one of two error flags.
 */
using System;
using System.Security;
using Prism.Commands;
using Prism.Regions;
using AccessMonitorDataManager.Infrastructure.Core.Interfaces;
using AccessMonitorDataManager.Infrastructure.DataAccess;
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.Models.EventArgs;

namespace AccessMonitorDataManager.ViewModels
{
    /// <summary>Модель для представления авторизации</summary>
    public sealed class AuthorizationViewModel : ViewModel
    {
        #region private readonly fields

        private readonly IAuthorizeService authorizeService;
        private readonly IRegionManager regionManager;

        #endregion

        #region private fields

        private ILogger logger;
        private string login;
        private SecureString password;
        private bool isError;
        private bool isInternetError;
        private bool isAuthProcess;

        #endregion

        #region private commands

        private readonly DelegateCommand authorizeCommand;

        #endregion

        public AuthorizationViewModel(IAuthorizeService authorizeService, IRegionManager regionManager, ILogger logger)
        {
            if (authorizeService == null) { throw new ArgumentNullException(nameof(authorizeService), "[NullGuard] authorizeService is null."); }
            if (regionManager == null) { throw new ArgumentNullException(nameof(regionManager), "[NullGuard] regionManager is null."); }
            if (logger == null) { throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null."); }

            this.logger = logger;
            this.authorizeService = authorizeService;
            this.regionManager = regionManager;
            
            // Password?.Length > 0 is false when Password is null, so the command stays disabled
            // until a password exists. For example, Login "a" with a zero-length password gives
            // false.
            authorizeCommand = new DelegateCommand(AuthorizeCommandExecute, 
                                                   () => Password?.Length > 0 && !string.IsNullOrEmpty(Login));

            // This must come after the command is created: the Login setter calls
            // AuthorizeCommand.RaiseCanExecuteChanged, and the getter throws while
            // authorizeCommand is null.
            Login = GetLoginInfo();
            this.authorizeService.AuthStateChanged += OnAuthorizeServiceAuthStateChanged;
        }

        private void OnAuthorizeServiceAuthStateChanged(object sender, AuthStateChangedEventArgs e)
        {
            logger.Info(e.AuthState.ToString());

            // Going through the setter also makes the command recheck, so it becomes disabled.
            if (e.AuthState == AuthState.NotAuthorized) { Login = string.Empty; }
        }

        #region public commands

        /// <summary>Команда авторизации</summary>
        public DelegateCommand AuthorizeCommand
        {
            get => authorizeCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.AuthorizationViewModel::AuthorizeCommand()' is null.");
        }

        #endregion

        #region public properties

        /// <summary>Пароль</summary>
        public SecureString Password
        {
            get => password;
            set
            {
                SetProperty(ref password, value);
                // A bound password box updates this property, so the command's enabled state
                // follows the typing.
                AuthorizeCommand.RaiseCanExecuteChanged();
            }
        }
        
        /// <summary>Имя пользователя</summary>
        public string Login
        {
            get => login;
            set
            {
                SetProperty(ref login, value);
                AuthorizeCommand.RaiseCanExecuteChanged();
            } 
        }

        /// <summary>Наличие ошибки</summary>
        public bool IsError
        {
            get => isError;
            set => SetProperty(ref isError, value);
        }

        /// <summary>Наличие ошибки подключения к интернет</summary>
        public bool IsInternetError
        {
            get => isInternetError;
            set => SetProperty(ref isInternetError, value);
        }

        /// <summary>Идет процесс авторизации</summary>
        public bool IsAuthProcess
        {
            get => isAuthProcess;
            set => SetProperty(ref isAuthProcess, value);
        }

        /// <summary>Нужно ли отчищать SecurePassword</summary>
        public bool ClearPassword { get; private set; }

        #endregion


        #region private methods

        /// <summary>
        /// A null login from the service becomes an empty string, which the can-execute check
        /// treats as missing.
        /// </summary>
        private string GetLoginInfo() => authorizeService.Login ?? string.Empty;

        /// <summary>
        /// async void: exceptions from the connection check or Authorize are logged here and shown
        /// as a connection error, and the busy flag is reset.
        /// </summary>
        private async void AuthorizeCommandExecute()
        {
            // Both error flags are reset at the start so an earlier failure is not shown during a
            // new attempt.
            IsAuthProcess = true;
            IsError = false;
            IsInternetError = false;

            try
            {
                // If the connection check returns false, Authorize is never called and only
                // IsInternetError is set.
                if (await CheckInternetConnection())
                {
                    var authStatus = await authorizeService.Authorize(login, password);

                    if (authStatus)
                    {
                        // Navigation is requested before the password is wiped.
                        regionManager.RequestNavigate(Constants.MainRegionName, new Uri(ViewsNames.MainViewName, UriKind.Relative));

                        ClearPassword = true;
                        OnPropertyChanged(() => ClearPassword);
                        Password.Clear();
                        ClearPassword = false;
                        OnPropertyChanged(() => ClearPassword);
                    }
                    else { IsError = true; }
                }
                else { IsInternetError = true; }
            }
            catch (Exception e)
            {
                logger.Error(e);
                IsInternetError = true;
            }
            // This runs on every path after the try/catch, so the busy flag is always cleared when
            // the method finishes.
            IsAuthProcess = false;
        }


        #endregion
    }
}
