/*
 * Runs the main screen. After login it loads the employee list, groups it by the chosen sort key
 * and NFC filter, and supports text search. It also drives four device tasks for the selected
 * employee: fingerprint enrolment, NFC card writing, RFID card registration and QR display. At
 * most one device task runs at a time: each entry point claims `currentProcessType` through
 * `TryEnterProcess` and gives it back through `ReleaseCurrentProcess`. A typical task checks
 * connectivity, finds its device, refreshes the token, calls `dataService`, and reports through
 * `OperationState`, `StatusText`, `RetryCommand` and `ShowMessage`. The tasks share
 * `recognitionCTS` and `isDeviceAvailable`. `CancelRecognitionCommand` and a search cancel the
 * running device call through `recognitionCTS`.
 */
using AccessMonitorDataManager.Infrastructure.Core;
using AccessMonitorDataManager.Infrastructure.Core.Interfaces;
using RequestSender = AccessMonitorDataManager.Infrastructure.Core.RequestSender;
using AccessMonitorDataManager.Infrastructure.DataAccess;
using AccessMonitorDataManager.Infrastructure.DataAccess.Interfaces;
using AccessMonitorDataManager.Infrastructure.Extensions;
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.Models.Enums;
using AccessMonitorDataManager.Models.EventArgs;
using CommonServiceLocator;
using Prism.Commands;
using Prism.Regions;
using RFIDCardService.Models.Api;
using RFIDCardService.Models.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace AccessMonitorDataManager.ViewModels
{
    using Resources = AccessMonitorDataManager.Resources.Resources;

    /// <summary>
    /// Bindable state and commands for the main view. `SetProperty`, `OnPropertyChanged`,
    /// `BusyCount`, `CheckInternetConnection` and `OnNavigatedTo` come from the `ViewModel` base,
    /// because this class declares none of them except the `OnNavigatedTo` override.
    /// </summary>
    public sealed class MainViewModel : ViewModel
    {
        #region FIELDS

        /// <summary>
        /// Grouped list shown in the view. It is rebuilt by `SortEmployeeList` on every sort,
        /// filter or reload, and set to null on logout.
        /// </summary>
        private List<GroupInfoList<Employee>> employees;
        private string statusText;
        private string descriptionText;
        private Employee currentEmployee;

        private readonly INFCProvider NFCProvider;
        private readonly IRFIDCardProvider RFIDCardProvider;
        private readonly IDataService dataService;
        private readonly IAuthorizeService authorizeService;
        private readonly IRegionManager regionManager;
        private readonly IHubsProvider hubsProvider;
        private readonly ILogger loggerService;
        private readonly ISettingsProvider settingsProvider;

        /// <summary>
        /// Template captured by the last successful recognition, sent by
        /// `SendOnServerCommandExecute`. It is cleared at the start of each recognition run and
        /// after a successful send.
        /// </summary>
        private byte[] fingerprintData;

        /// <summary>
        /// Current step of the running device task, or an error. Error paths for every device use
        /// `RecognitionError`, not a device-specific state.
        /// </summary>
        private OperationState operationState;
        /// <summary>
        /// Selected grouping key. `SortEmployeeList` dereferences it, so it must be set before any
        /// employees are sorted.
        /// </summary>
        private SortValueObject<SortValues> currentSortValue;
        /// <summary>
        /// Selected NFC filter passed to every grouping call. Like `currentSortValue`, it must be
        /// non-null before a sort runs.
        /// </summary>
        private SortValueObject<NFCSortValues> currentNFCSortValue;

        /// <summary>
        /// `OnLoadedCommandExecute` picks index 0, so the first entry here (last name) is the
        /// default grouping.
        /// </summary>
        private readonly List<SortValueObject<SortValues>> sortingList =
            new List<SortValueObject<SortValues>>()
            {
                new SortValueObject<SortValues>(SortValues.LastName, Resources.SortLastNameString),
                new SortValueObject<SortValues>(SortValues.FirstName, Resources.SortFirstnameString),
                new SortValueObject<SortValues>(SortValues.Position, Resources.SortPositionString)
            };

        /// <summary>
        /// Index 0 (`Any`) is the default filter chosen on load, so by default no employee is
        /// hidden by NFC state.
        /// </summary>
        private readonly List<SortValueObject<NFCSortValues>> nfcSortingList =
            new List<SortValueObject<NFCSortValues>>()
            {
                new SortValueObject<NFCSortValues>(NFCSortValues.Any, Resources.NFCAnyString),
                new SortValueObject<NFCSortValues>(NFCSortValues.With, Resources.NFCWithString),
                new SortValueObject<NFCSortValues>(NFCSortValues.Without, Resources.NFCWithoutString)
            };

        /// <summary>
        /// Full, unfiltered list from the last successful `GetEmployees` call. Search filters from
        /// it and sort changes rebuild from it, so a filtered view is never fed back into this
        /// field. It stays null until the first load succeeds.
        /// </summary>
        private EmployeesData employeesData;

        /// <summary>
        /// One token source shared by fingerprint recognition, NFC writing and RFID reading. Each
        /// operation creates it before its device call, then disposes it and sets it to null
        /// afterwards. Cancellation paths use `?.` because the field is null whenever no call is
        /// pending.
        /// </summary>
        private CancellationTokenSource recognitionCTS;

        private bool isFingerprintListVisible;
        /// <summary>
        /// Three-state counter for recognition passes. It is null at the start of a run, becomes
        /// false after the first `WaitForRecognition` and true after the second. Mismatch events
        /// are only surfaced once it is true.
        /// </summary>
        private bool? secondConfirmation = false;

        /// <summary>
        /// One flag for all three device kinds. Each `Find*` method skips probing when it is
        /// already true, and error paths set it back to false. The fingerprint run always clears it
        /// when it ends.
        /// </summary>
        private bool isDeviceAvailable;
        private bool isQRCodeVisible;

        /// <summary>
        /// Starts true. `CancelRecognitionCommandExecute` turns it off, and each device operation
        /// turns it back on once its awaited device call returns.
        /// </summary>
        private bool isCancelButtonEnabled = true;
        private bool isListActionAvailable;
        private bool isEmployeesListEmpty;

        /// <summary>
        /// Replaced on every handled error with a command that re-runs the failed operation. It is
        /// bound through a notifying property because the instance changes.
        /// </summary>
        private DelegateCommand retryCommand;

        /// <summary>
        /// Mutual-exclusion slot for device tasks and the fingerprint list. `None` means free.
        /// </summary>
        private ProcessType currentProcessType;

        private string message = string.Empty;
        private bool isSuccessMessage;
        private bool isMessageVisible;

        #endregion FIELDS

        #region COMMANDS

        /// <summary>
        /// Readonly and assigned in the constructor. The other commands use private property
        /// setters instead.
        /// </summary>
        private readonly DelegateCommand cancelCommand = null;
        private DelegateCommand cancelRecognitionCommand = null;
        private DelegateCommand startRecognizeCommand = null;
        private DelegateCommand sendOnServerCommand = null;
        private DelegateCommand updateEmployeesCommand = null;
        private DelegateCommand showSettingsCommand = null;
        private DelegateCommand onLoadedCommand = null;
        private DelegateCommand<string> searchCommand = null;
        private DelegateCommand openFingerprintListCommand = null;
        private DelegateCommand closeFingerprintListCommand = null;
        private DelegateCommand startNFCOperationCommand = null;
        private DelegateCommand addRFIDCardCommand = null;
        private DelegateCommand<object> overrideRFIDCardCommand = null;
        private DelegateCommand createNFCCommand = null;
        private DelegateCommand openCloseQRCodeCommand = null;

        #endregion COMMANDS
        #region CONSTRUCTORS

        /// <summary>
        /// Rejects any null dependency, stores them and builds all commands. It then subscribes to
        /// auth changes and opens/closes every serial port once. The constructor does no data
        /// loading; that waits for `OnLoadedCommand` or a successful login.
        /// </summary>
        public MainViewModel(
            INFCProvider NFCProvider,
            IRFIDCardProvider RFIDCardProvider,
            IDataService dataService,
            IAuthorizeService authorizeService,
            IRegionManager regionManager,
            IHubsProvider hubsProvider,
            ILogger loggerService,
            ISettingsProvider settingsProvider)
        {
            if (NFCProvider == null) throw new ArgumentNullException(nameof(NFCProvider));
            if (RFIDCardProvider == null) throw new ArgumentNullException(nameof(RFIDCardProvider));
            if (dataService == null) throw new ArgumentNullException(nameof(dataService));
            if (authorizeService == null) throw new ArgumentNullException(nameof(authorizeService));
            if (regionManager == null) throw new ArgumentNullException(nameof(regionManager));
            if (hubsProvider == null) throw new ArgumentNullException(nameof(hubsProvider));
            if (loggerService == null) throw new ArgumentNullException(nameof(loggerService));
            if (settingsProvider == null) throw new ArgumentNullException(nameof(settingsProvider));

            this.regionManager = regionManager;
            this.NFCProvider = NFCProvider;
            this.RFIDCardProvider = RFIDCardProvider;
            this.dataService = dataService;
            this.authorizeService = authorizeService;
            this.hubsProvider = hubsProvider;
            this.loggerService = loggerService;
            this.settingsProvider = settingsProvider;

            Employees = new List<GroupInfoList<Employee>>();

            // Can execute only with a selected employee. The `CurrentEmployee` setter calls
            // `RaiseCanExecuteChanged` so the button tracks the selection.
            StartRecognizeCommand = new DelegateCommand(
                StartRecognizeCommandExecute,
                () => this.currentEmployee != null);

            // Enabled only when `descriptionText` is non-empty. The `DescriptionText` setter
            // re-raises `CanExecuteChanged` on every real change.
            SendOnServerCommand = new DelegateCommand(
                SendOnServerCommandExecute,
                CanSendOnServerCommandExecute);

            UpdateEmployeesCommand = new DelegateCommand(UpdateEmployeesCommandExecute);

            ShowSettingsCommand = new DelegateCommand(ShowSettingsCommandExecute);

            OnLoadedCommand = new DelegateCommand(OnLoadedCommandExecute);

            cancelCommand = new DelegateCommand(CancelCommandExecute);

            SearchCommand = new DelegateCommand<string>(SearchCommandExecute);

            CancelRecognitionCommand = new DelegateCommand(CancelRecognitionCommandExecute);

            // Goes through the `IsFingerprintListVisible` setter, so the list only opens when no
            // device task holds the process slot.
            OpenFingerprintListCommand = new DelegateCommand(() => IsFingerprintListVisible = true);

            CloseFingerprintListCommand = new DelegateCommand(() => IsFingerprintListVisible = false);

            OpenCloseQRCodeCommand = new DelegateCommand(OpenCloseQRCodeCommandExecute);

            // Same selection rule as `StartRecognizeCommand`. `CreateRfidCardForAddingRequest`
            // reads `CurrentEmployee.Id`, so it needs a selection.
            AddRFIDCardCommand = new DelegateCommand(
                AddRFIDCardExecute,
                () => this.currentEmployee != null);

            // The parameter is cast to `bool` inside the handler. A command parameter that is not
            // a boxed `bool` throws there.
            OverrideRFIDCardCommand = new DelegateCommand<object>(OverrideRFIDCardExecute);

            StartNFCOperationCommand = new DelegateCommand(StartNFCOperationExecute);

            CreateNFCCommand = new DelegateCommand(CreateNFCExecute);

            // The handler loads hubs and employees after login and clears the screen after logout,
            // so this subscription drives most data refreshes.
            this.authorizeService.AuthStateChanged += OnAuthorizeStateChanged;

            // Runs synchronously on the constructing thread, opening and closing each listed
            // serial port in turn before the constructor returns.
            AwakeSerialPortsForcely();
        }

        #endregion CONSTRUCTORS

        #region PROPERTIES

        /// <summary>
        /// Null when nothing is selected. True when the employee has at least one NFC record with
        /// no `DisableDate`, which is what this class treats as active everywhere.
        /// </summary>
        public bool? NFCDataExists => CurrentEmployee?.NearFieldCommunications.Any(d => !d.DisableDate.HasValue);

        /// <summary>
        /// `Data` of the first active NFC record (no `DisableDate`) of the selected employee. It is
        /// null when there is no selection or no active record.
        /// </summary>
        public int? QRData
        {
            get
            {
                int? result = null;
                NearFieldCommunication nfc = CurrentEmployee?.NearFieldCommunications
                    .FirstOrDefault(c => !c.DisableDate.HasValue);

                if (nfc != null)
                {
                    result = nfc.Data;
                }

                return result;
            }
        }

        /// <summary>
        /// Raised from the `CurrentEmployee` setter, since it has no field of its own.
        /// </summary>
        public bool EmployeeSelected => CurrentEmployee != null;

        /// <summary>
        /// Getter throws `InvalidOperationException` if the list field were null. The field is
        /// readonly and initialised inline, so it always returns the three-entry list.
        /// </summary>
        public List<SortValueObject<SortValues>> SortingList => sortingList ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.List`1<AccessMonitorDataManager.Models.SortValueObject`1<AccessMonitorDataManager.Models.SortValues>> AccessMonitorDataManager.ViewModels.MainViewModel::SortingList()' is null.");

        public List<SortValueObject<NFCSortValues>> NFCSortingList => nfcSortingList ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.List`1<AccessMonitorDataManager.Models.SortValueObject`1<AccessMonitorDataManager.Models.NFCSortValues>> AccessMonitorDataManager.ViewModels.MainViewModel::NFCSortingList()' is null.");

        /// <summary>
        /// Changing this drives which panel or step the view shows. Many methods assign it,
        /// including `SortEmployeeList`, which resets it to `None`.
        /// </summary>
        public OperationState OperationState
        {
            get { return operationState; }
            set { SetProperty(ref operationState, value); }
        }

        /// <summary>
        /// Never null for bindings. `OnPropertyChanged` is raised manually on load and on auth
        /// changes because the value lives in `authorizeService`.
        /// </summary>
        public string Login => authorizeService.Login ?? string.Empty;

        public string DescriptionText
        {
            get { return descriptionText; }
            set
            {
                // `SetProperty` returns true only when the value actually changed, so `CanExecute`
                // is re-evaluated only then.
                if (SetProperty(ref descriptionText, value))
                {
                    SendOnServerCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Employee CurrentEmployee
        {
            get { return currentEmployee; }
            set
            {
                // The derived properties read `CurrentEmployee`, so they are re-announced here.
                // The two command predicates are re-queried because they test `currentEmployee`.
                if (SetProperty(ref currentEmployee, value))
                {
                    OnPropertyChanged(() => EmployeeSelected);
                    OnPropertyChanged(() => NFCDataExists);
                    OnPropertyChanged(() => QRData);
                    StartRecognizeCommand.RaiseCanExecuteChanged();
                    AddRFIDCardCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string StatusText
        {
            get { return statusText; }
            set { SetProperty(ref statusText, value); }
        }

        public List<GroupInfoList<Employee>> Employees
        {
            get { return employees; }
            // Private setter: only sorting, reload and logout replace the list, always with a new
            // instance.
            private set { SetProperty(ref employees, value); }
        }

        public SortValueObject<SortValues> CurrentSortValue
        {
            get
            {
                return currentSortValue;
            }
            set
            {
                // Re-sorts from the full `employeesData`, not from the last search result.
                // Changing the sort key therefore drops any text filter, and `SortEmployeeList`
                // also clears the selection.
                if (SetProperty(ref currentSortValue, value))
                {
                    if (employeesData != null)
                    {
                        SortEmployeeList(employeesData);
                    }
                }
            }
        }

        public SortValueObject<NFCSortValues> CurrentNFCSortValue
        {
            get
            {
                return currentNFCSortValue;
            }
            set
            {
                // Same as `CurrentSortValue`: re-grouping uses the full data and resets selection
                // and operation state.
                if (SetProperty(ref currentNFCSortValue, value))
                {
                    if (employeesData != null)
                    {
                        SortEmployeeList(employeesData);
                    }
                }
            }
        }

        public bool IsFingerprintListVisible
        {
            get { return isFingerprintListVisible; }
            // Opening only succeeds while the process slot is free; otherwise the call is ignored
            // and no change is raised. Closing always hides the list and frees the slot.
            private set
            {
                if (value && currentProcessType == ProcessType.None)
                {
                    // The slot is claimed before the list becomes visible, so a device command
                    // started meanwhile fails `TryEnterProcess`.
                    currentProcessType = ProcessType.FingerprintList;
                    SetProperty(ref isFingerprintListVisible, true);
                }
                else if (!value)
                {
                    SetProperty(ref isFingerprintListVisible, false);
                    ReleaseCurrentProcess();
                }
            }
        }

        public bool IsCancelButtonEnabled
        {
            get { return isCancelButtonEnabled; }
            set
            {
                // Assigns and notifies unconditionally, so the view is told even when the value is
                // unchanged.
                isCancelButtonEnabled = value;
                OnPropertyChanged(nameof(IsCancelButtonEnabled));
            }
        }

        public bool IsSuccessMessage
        {
            get { return isSuccessMessage; }
            private set { SetProperty(ref isSuccessMessage, value); }
        }

        public bool IsMessageVisible
        {
            get { return isMessageVisible; }
            private set { SetProperty(ref isMessageVisible, value); }
        }

        public string Message
        {
            // Getter throws `InvalidOperationException` if the field were null. The field starts
            // as `string.Empty`, and `ShowMessage` always assigns a non-null string unless a
            // resource lookup returns null.
            get { return message ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AccessMonitorDataManager.ViewModels.MainViewModel::Message()' is null."); }
            private set { SetProperty(ref message, value); }
        }

        public bool IsListActionAvailable
        {
            get { return isListActionAvailable; }
            private set { SetProperty(ref isListActionAvailable, value); }
        }

        public bool IsEmployeesListEmpty
        {
            get { return isEmployeesListEmpty; }
            private set { SetProperty(ref isEmployeesListEmpty, value); }
        }

        public bool IsQRCodeVisible
        {
            get { return isQRCodeVisible; }
            private set { SetProperty(ref isQRCodeVisible, value); }
        }

        /// <summary>
        /// Notifying property because each error path replaces the command instance, and the view
        /// must rebind to the new retry target.
        /// </summary>
        public DelegateCommand RetryCommand
        {
            get { return retryCommand; }
            private set { SetProperty(ref retryCommand, value); }
        }

        /// <summary>
        /// `cancelCommand` is readonly and set in the constructor, so this throwing guard only
        /// fires if the constructor is changed to skip it.
        /// </summary>
        public DelegateCommand CancelCommand => cancelCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::CancelCommand()' is null.");

        /// <summary>
        /// Each command property below returns its backing field or throws
        /// `InvalidOperationException` when it is null. The private setter is used once, in the
        /// constructor.
        /// </summary>
        public DelegateCommand CancelRecognitionCommand { get => cancelRecognitionCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::CancelRecognitionCommand()' is null."); private set => cancelRecognitionCommand = value; }

        public DelegateCommand StartRecognizeCommand { get => startRecognizeCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::StartRecognizeCommand()' is null."); private set => startRecognizeCommand = value; }

        public DelegateCommand SendOnServerCommand { get => sendOnServerCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::SendOnServerCommand()' is null."); private set => sendOnServerCommand = value; }

        public DelegateCommand UpdateEmployeesCommand { get => updateEmployeesCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::UpdateEmployeesCommand()' is null."); private set => updateEmployeesCommand = value; }

        public DelegateCommand ShowSettingsCommand { get => showSettingsCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::ShowSettingsCommand()' is null."); private set => showSettingsCommand = value; }

        public DelegateCommand OnLoadedCommand { get => onLoadedCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::OnLoadedCommand()' is null."); private set => onLoadedCommand = value; }

        public DelegateCommand<string> SearchCommand { get => searchCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand`1<System.String> AccessMonitorDataManager.ViewModels.MainViewModel::SearchCommand()' is null."); private set => searchCommand = value; }

        public DelegateCommand OpenFingerprintListCommand { get => openFingerprintListCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::OpenFingerprintListCommand()' is null."); private set => openFingerprintListCommand = value; }

        public DelegateCommand CloseFingerprintListCommand { get => closeFingerprintListCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::CloseFingerprintListCommand()' is null."); private set => closeFingerprintListCommand = value; }

        public DelegateCommand StartNFCOperationCommand { get => startNFCOperationCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::StartNFCOperationCommand()' is null."); private set => startNFCOperationCommand = value; }

        public DelegateCommand AddRFIDCardCommand { get => addRFIDCardCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::AddRFIDCardCommand()' is null."); private set => addRFIDCardCommand = value; }

        public DelegateCommand<object> OverrideRFIDCardCommand { get => overrideRFIDCardCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand`1<System.Object> AccessMonitorDataManager.ViewModels.MainViewModel::OverrideRFIDCardCommand()' is null."); private set => overrideRFIDCardCommand = value; }

        public DelegateCommand CreateNFCCommand { get => createNFCCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::CreateNFCCommand()' is null."); private set => createNFCCommand = value; }

        public DelegateCommand OpenCloseQRCodeCommand { get => openCloseQRCodeCommand ?? throw new InvalidOperationException("[NullGuard] Return value of property 'Prism.Commands.DelegateCommand AccessMonitorDataManager.ViewModels.MainViewModel::OpenCloseQRCodeCommand()' is null."); private set => openCloseQRCodeCommand = value; }

        #endregion PROPERTIES

        #region COMMAND EXECUTION

        /// <summary>
        /// Toggles the QR panel. Opening needs the process slot, so it does nothing while another
        /// device task or the fingerprint list is active. Closing hides the panel and frees the
        /// slot.
        /// </summary>
        private async void OpenCloseQRCodeCommandExecute()
        {
            if (!IsQRCodeVisible)
            {
                // `TryEnterProcess` reads this method's name through `CallerMemberName` and maps
                // it to `ProcessType.QRGeneration`.
                if (await TryEnterProcess())
                {
                    IsQRCodeVisible = true;
                    // `QRData` is re-announced because the selection may not have changed since it
                    // was last read.
                    OnPropertyChanged(() => QRData);
                }
            }
            else
            {
                IsQRCodeVisible = false;
                ReleaseCurrentProcess();
            }
        }

        #endregion COMMAND EXECUTION

        /// <summary>
        /// Opens and immediately closes each serial port the system lists, at
        /// `SerialPortHelper.CardsBaudRate`. An `Open` failure is logged at Info level and the loop
        /// continues. `Close` runs in `finally` for every port, opened or not.
        /// </summary>
        private void AwakeSerialPortsForcely()
        {
            SerialPort port = null;

            foreach (var name in SerialPort.GetPortNames())
            {
                // A new `SerialPort` is created per name. The variable is declared outside the
                // loop so the `finally` block can reach the instance of the current iteration.
                port = new SerialPort(name, SerialPortHelper.CardsBaudRate);
                try
                {
                    port.Open();
                }
                catch (Exception e)
                {
                    loggerService.Info(e.Message);
                }
                finally
                {
                    port.Close();
                }
            }
        }

        #region COMMAND EXECUTION

        private bool CanSendOnServerCommandExecute() => !string.IsNullOrEmpty(descriptionText);

        /// <summary>
        /// Async void event handler. `Authorized` forces a hub reload and then loads employees.
        /// `NotAuthorized` wipes the selection, list and status and navigates to the authorization
        /// view. Any other state throws `ArgumentOutOfRangeException`, which in an async void
        /// method is raised on the synchronization context rather than to the event source.
        /// </summary>
        private async void OnAuthorizeStateChanged(object sender, AuthStateChangedEventArgs e)
        {
            OnPropertyChanged(() => Login);

            switch (e.AuthState)
            {
                case AuthState.Authorized:
                    // Passes `isForced` as true so hubs are refetched even if `hubsProvider` still
                    // holds a list from an earlier session.
                    await UpdateHubsAsync(true);
                    await UpdateEmployees();
                    break;

                case AuthState.NotAuthorized:
                    CurrentEmployee = null;
                    // Sets the list to null, not to an empty list. `OnLoadedCommandExecute`
                    // handles both null and empty when deciding to reload.
                    Employees = null;
                    StatusText = string.Empty;
                    regionManager.RequestNavigate(Constants.MainRegionName, ViewsNames.AuthorizationViewName);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();

            }
        }

        private void ShowSettingsCommandExecute()
        {
            regionManager.RequestNavigate(Constants.MainRegionName, new Uri(ViewsNames.SettingsViewName, UriKind.Relative));
        }

        /// <summary>
        /// Sets default sort and filter, then, if already logged in, loads hubs when none are
        /// cached and employees when the list is null or empty. On first load `employeesData` is
        /// null, so the two setters do not trigger a sort.
        /// </summary>
        private async void OnLoadedCommandExecute()
        {
            OnPropertyChanged(() => Login);

            // `SortEmployeeList` reads both `currentSortValue` and `currentNFCSortValue`, so both
            // are set here before any employee load can sort.
            CurrentSortValue = SortingList[0];

            CurrentNFCSortValue = NFCSortingList[0];

            if (authorizeService.IsAuthorized)
            {
                await UpdateHubsAsync();

                if (Employees == null || !Employees.Any())
                {
                    await UpdateEmployees();
                }
            }
        }


        /// <summary>
        /// Fetches the user's hubs only when forced or when `hubsProvider` is empty. The token
        /// comes from `settingsProvider.GetToken()` rather than `authorizeService`. A failed call
        /// or an empty result leaves the cached hubs untouched and shows the generic failure
        /// message.
        /// </summary>
        private async Task UpdateHubsAsync(bool isForced = false)
        {
            if (isForced || hubsProvider.Hubs.Count == 0)
            {
                BusyCount++;

                var hubsResponse =
                    await dataService.GetUserHubs(settingsProvider.GetToken().AccessToken);

                // `Result?.Count > 0` is false for a null result, so null and empty both fall into
                // the failure branch.
                if (hubsResponse.IsSuccess && hubsResponse.Result?.Count > 0)
                {
                    hubsProvider.SetHubs(hubsResponse.Result);
                }
                else
                {
                    ShowMessage(false);
                }

                BusyCount--;
            }
        }

        /// <summary>
        /// Clears the selection before reloading, so commands that need an employee are disabled
        /// while the request runs.
        /// </summary>
        private async void UpdateEmployeesCommandExecute()
        {
            CurrentEmployee = null;
            await UpdateEmployees();
        }

        /// <summary>
        /// Cancels any running device step and resets the state. It then filters the full
        /// `employeesData` by a case-insensitive substring of first or last name and regroups the
        /// result. A query "AR" is lowered to "ar" and keeps every employee whose lowercased first
        /// or last name contains "ar". A null or whitespace query shows everyone.
        /// </summary>
        private void SearchCommandExecute(string searchQuery)
        {
            BusyCount++;

            switch (OperationState)
            {
                case OperationState.RecognitionWaitingDevice:
                case OperationState.RecognitionTiming:
                case OperationState.RecognitionPutTheFinger:
                case OperationState.RecognitionTakingOfFinger:
                case OperationState.RecognitionError:
                case OperationState.NFCRead:
                case OperationState.NFCOperation:
                case OperationState.NFCWaitingDevice:
                case OperationState.RFIDCardWaitingDevice:
                case OperationState.RFIDCardReading:
                case OperationState.RFIDCardError:
                case OperationState.RFIDCardOverride:
                case OperationState.RecognitionPreparing:
                case OperationState.RecognitionSuccessful:
                    // Cancels the pending device call through the shared token. States not listed,
                    // such as `SecondRecognitionConfirmation`, are left as they are.
                    recognitionCTS?.Cancel();
                    OperationState = OperationState.None;
                    break;

                case OperationState.None:
                    break;
            }

            // Before the first successful load `employeesData` is null, and the resulting
            // `NullReferenceException` is logged and swallowed. A null first or last name on an
            // employee ends the filter the same way.
            try
            {
                EmployeesData result;
                if (!string.IsNullOrWhiteSpace(searchQuery))
                {
                    searchQuery = searchQuery.ToLower();
                    result =
                        new EmployeesData(employeesData.Collection
                            .Where(emp =>
                                emp.FirstName.ToLower().Contains(searchQuery) ||
                                emp.LastName.ToLower().Contains(searchQuery))
                            .ToList());
                }
                else
                {
                    // Copies the collection so the grouped result never shares a list instance
                    // with `employeesData`.
                    result = new EmployeesData(employeesData.Collection.ToList());
                }

                // Sorts the filtered copy only. The `employeesData` field keeps the full list, so
                // later sort changes rebuild from all employees.
                SortEmployeeList(result);
            }
            catch (NullReferenceException ex)
            {
                loggerService.Error(ex);
            }

            BusyCount--;
        }

        /// <summary>
        /// Waits 200 ms, then maps the direct caller's method name to a process type and claims the
        /// slot only if it is free. The names in the switch must match the calling methods exactly.
        /// An unmatched caller maps to `None`, which returns true yet leaves the slot free. Retry
        /// commands built from these methods still pass the right name, because `CallerMemberName`
        /// is the method that calls `TryEnterProcess`.
        /// </summary>
        private async Task<bool> TryEnterProcess([CallerMemberName] string callerMemberName = null)
        {
            await Task.Delay(200);

            bool result = false;
            ProcessType processType = ProcessType.None;
            switch (callerMemberName)
            {
                case "CreateNFCExecute":
                case "StartNFCOperationExecute":
                    processType = ProcessType.NFCOperation;
                    break;

                case "AddRFIDCardExecute":
                    processType = ProcessType.RFIDCardOperation;
                    break;

                case "OpenCloseQRCodeCommandExecute":
                    processType = ProcessType.QRGeneration;
                    break;

                case "StartRecognizeCommandExecute":
                    processType = ProcessType.HandRecognition;
                    break;

            }

            // Returns false when any process, including the fingerprint list or QR panel, already
            // holds the slot; the caller then does nothing.
            if (currentProcessType == ProcessType.None)
            {
                currentProcessType = processType;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Frees the slot unconditionally, whoever claimed it. Called at the end of each device
        /// task, on close of the list and QR panel, and from `Cancel`.
        /// </summary>
        private void ReleaseCurrentProcess()
        {
            currentProcessType = ProcessType.None;
        }

        /// <summary>
        /// Fingerprint enrolment. It claims the slot and checks connectivity, then gets a fresh
        /// `IFingerprintsParserProvider` from the service locator (disposed by `using`) and locates
        /// the device. It listens to device state events and awaits recognition with a new token.
        /// On success the template is stored for `SendOnServerCommandExecute`; port or recognition
        /// errors set a retry back to this method. The slot is released on every path after a
        /// successful claim.
        /// </summary>
        private async void StartRecognizeCommandExecute()
        {
            if (await TryEnterProcess())
            {
                IsListActionAvailable = false;
                if (await CheckInternetConnection())
                {
                    // Drops any template from an earlier run so a failed or cancelled run leaves
                    // nothing to send.
                    fingerprintData = null;

                    BusyCount++;

                    using (var fingerprintsProvider = ServiceLocator.Current.GetInstance<IFingerprintsParserProvider>())
                    {
                        await FindFingerprintsDevice(fingerprintsProvider);

                        if (isDeviceAvailable)
                        {
                            // The handler updates `OperationState` as the device reports progress.
                            // It is detached again below, before the provider is disposed.
                            fingerprintsProvider.DeviceStateChanged += OnDeviceStateChanged;

                            recognitionCTS = new CancellationTokenSource();

                            // Null marks a fresh run. `OnDeviceStateChanged` counts
                            // `WaitForRecognition` events from here: the first makes it false, the
                            // second true.
                            secondConfirmation = null;

                            var recognitionResult = await fingerprintsProvider.StartRecognizing(recognitionCTS.Token);

                            // Disposed and nulled right after the await, so a later
                            // `CancelRecognitionCommandExecute` finds null and skips `Cancel()` on
                            // the token.
                            recognitionCTS.Dispose();
                            recognitionCTS = null;
                            IsCancelButtonEnabled = true;

                            switch (recognitionResult.RecognizeResult)
                            {
                                case RecognizeResult.Success:
                                    fingerprintData = recognitionResult.GetFingerprintData();
                                    break;

                                case RecognizeResult.PortError:
                                    RetryCommand = new DelegateCommand(StartRecognizeCommandExecute);
                                    OperationState = OperationState.RecognitionError;
                                    StatusText = Resources.PortError;
                                    break;

                                case RecognizeResult.RecognitionError:
                                    RetryCommand = new DelegateCommand(StartRecognizeCommandExecute);
                                    OperationState = OperationState.RecognitionError;
                                    StatusText = Resources.RecognitionError;
                                    break;

                                case RecognizeResult.Canceled:

                                    // `Cancel()` also frees the process slot and clears the
                                    // description. The later `ReleaseCurrentProcess` then just
                                    // repeats that.
                                    Cancel();
                                    break;
                            }

                            fingerprintsProvider.DeviceStateChanged -= OnDeviceStateChanged;

                            // Forces the next run to probe for the device again, whatever the
                            // outcome.
                            isDeviceAvailable = false;
                        }
                    }

                    // Only `descriptionText` is tested by `CanExecute`, but the command is
                    // re-queried once recognition ends.
                    SendOnServerCommand.RaiseCanExecuteChanged();

                    BusyCount--;
                }
                else
                {
                    HandleNoInternetConnection();
                }

                ReleaseCurrentProcess();
            }
        }

        /// <summary>
        /// Bound to the view's cancel action. Unlike `CancelRecognitionCommandExecute`, it does not
        /// touch the token, so a pending device call keeps running.
        /// </summary>
        private void CancelCommandExecute()
        {
            Cancel();
        }

        /// <summary>
        /// Resets the screen to idle: frees the slot, clears the description (which re-queries
        /// `SendOnServerCommand`), sets state to `None` and re-enables list actions.
        /// </summary>
        private void Cancel()
        {
            ReleaseCurrentProcess();
            DescriptionText = string.Empty;
            OperationState = OperationState.None;
            IsListActionAvailable = true;
        }

        /// <summary>
        /// Uploads the captured template with its description for the selected employee. It
        /// refreshes the token first and on success appends a local fingerprint entry and resets
        /// selection, state and template. On failure it sets a retry that restarts recognition and
        /// shows error dialogs. `currentEmployee` must be non-null here, because its `Id` is read
        /// when building the request.
        /// </summary>
        private async void SendOnServerCommandExecute()
        {
            IsListActionAvailable = false;
            if (await CheckInternetConnection())
            {
                BusyCount++;

                // Built before the token check, from whatever `fingerprintData` holds now. That is
                // null if the last recognition did not succeed.
                var sendingList = new FingerprintForAdding
                {
                    EmployeeId = currentEmployee.Id,
                    Fingerprint = new Fingerprint
                    {
                        Data = fingerprintData,
                        Description = descriptionText
                    }
                };

                if (await authorizeService.RefreshTokenIfExpired())
                {
                    var sendFingerprintsResponse =
                        await dataService.SendFingerprints(sendingList, authorizeService.ActiveToken.AccessToken);

                    if (sendFingerprintsResponse.IsSuccess)
                    {
                        // Must run before `CurrentEmployee` is set to null, because it appends to
                        // `CurrentEmployee.Fingerprints`.
                        UpdateEmployeeFingerprints();
                        CurrentEmployee = null;
                        OperationState = OperationState.None;
                        fingerprintData = null;
                    }
                    else
                    {
                        HandleSomethingWrongError(StartRecognizeCommandExecute);
                        // Shows "access denied" and logs out on HTTP 401, otherwise a generic
                        // error dialog. This assumes `sendFingerprintsResponse.Error` is set on
                        // failure.
                        HandleResponseError(sendFingerprintsResponse);
                    }

                    if (sendFingerprintsResponse.IsSuccess)
                    {
                        ShowMessage(true, Resources.FingerSuccessAddString);
                    }
                    else
                    {
                        ShowMessage(false);
                    }
                    // Cleared after success and failure alike, which also disables
                    // `SendOnServerCommand` through the `DescriptionText` setter.
                    DescriptionText = string.Empty;

                    SendOnServerCommand.RaiseCanExecuteChanged();
                }
                else
                {
                    MessageBox.Show(Resources.ErrorOccurred);
                }

                BusyCount--;
            }
            else
            {
                HandleNoInternetConnection();
            }

            IsListActionAvailable = true;
        }

        /// <summary>
        /// Writes the employee's active NFC value to a card. It claims the slot, checks
        /// connectivity, finds the reader, refreshes the token and fetches the card password. It
        /// then writes `Data` as a decimal string, with the password and a cancellable token. A
        /// cancelled write shows no message; success and failure show the matching message. The
        /// slot is released and list actions are re-enabled on every path after the claim.
        /// </summary>
        private async void StartNFCOperationExecute()
        {
            if (await TryEnterProcess())
            {
                IsListActionAvailable = false;

                if (await CheckInternetConnection())
                {
                    // If no reader is found, `FindNFCDevice` already set the port error and retry.
                    // The method then simply falls through to the cleanup below.
                    await FindNFCDevice();

                    if (isDeviceAvailable)
                    {
                        if (await authorizeService.RefreshTokenIfExpired())
                        {
                            var passwordResponse =
                                await dataService.GetNFCPassword(authorizeService.ActiveToken.AccessToken);

                            if (passwordResponse.IsSuccess)
                            {
                                var isSuccess = false;
                                OperationState = OperationState.NFCOperation;

                                var empNfc = CurrentEmployee.NearFieldCommunications
                                    .FirstOrDefault(d => !d.DisableDate.HasValue);

                                var nfcPassword = passwordResponse.Result;
                                var isCanceled = false;

                                // Skips the write when the employee has no active NFC record or
                                // the password is zero or negative. `isSuccess` then stays false
                                // and the failure message is shown.
                                if (empNfc != null && nfcPassword > 0)
                                {
                                    recognitionCTS = new CancellationTokenSource();
                                    try
                                    {
                                        isSuccess =
                                            await NFCProvider.WriteDataOnCard(empNfc.Data.ToString(), nfcPassword, recognitionCTS.Token);
                                        // Cancellation is detected from the token after the write
                                        // returns, not from an exception, so a cancelled write
                                        // reports neither success nor failure.
                                        isCanceled = recognitionCTS.Token.IsCancellationRequested;
                                    }
                                    catch (SystemException)
                                    {
                                        RetryCommand = new DelegateCommand(StartNFCOperationExecute);
                                        OperationState = OperationState.RecognitionError;
                                        StatusText = Resources.DeviceError;
                                        isDeviceAvailable = false;
                                    }
                                    finally
                                    {
                                        // Disposed in `finally` so the shared field is null again
                                        // even when the write throws.
                                        recognitionCTS?.Dispose();
                                        recognitionCTS = null;
                                        IsCancelButtonEnabled = true;
                                    }
                                }

                                // Set to `None` after the write whatever its outcome, including
                                // the exception branch above.
                                OperationState = OperationState.None;

                                if (!isCanceled)
                                {
                                    if (isSuccess)
                                    {
                                        ShowMessage(true, Resources.NFCSuccessString);
                                    }
                                    else
                                    {
                                        ShowMessage(false);
                                    }
                                }
                            }
                            else
                            {
                                HandleSomethingWrongError(StartNFCOperationExecute);

                                HandleResponseError(passwordResponse);
                            }
                        }
                        else
                        {
                            MessageBox.Show(Resources.ErrorOccurred);
                        }
                    }
                }
                else
                {
                    HandleNoInternetConnection();
                }

                IsListActionAvailable = true;
                // A successful write leaves `isDeviceAvailable` true, so the next NFC or RFID task
                // skips probing.
                ReleaseCurrentProcess();
            }
        }

        /// <summary>
        /// Registers an RFID card for the selected employee. It claims the slot, finds the reader,
        /// refreshes the token and reads the card code. An empty code is treated as cancellation or
        /// error; otherwise the code is sent. An HTTP 409 Conflict moves to `RFIDCardOverride` and
        /// waits for `OverrideRFIDCardCommand`, keeping list actions disabled. Any other outcome
        /// reports and returns to idle.
        /// </summary>
        private async void AddRFIDCardExecute()
        {
            if (await TryEnterProcess())
            {
                IsListActionAvailable = false;
                if (await CheckInternetConnection())
                {
                    await FindRFIDCardDevice();

                    if (isDeviceAvailable)
                    {
                        if (await authorizeService.RefreshTokenIfExpired())
                        {
                            OperationState = OperationState.RFIDCardReading;
                            string cardHash = string.Empty;
                            try
                            {
                                recognitionCTS = new CancellationTokenSource();

                                // Returns the card's hex code, or an empty string when nothing was
                                // read.
                                cardHash = await RFIDCardProvider.RFIDCardCodeRead(recognitionCTS.Token);

                                IsCancelButtonEnabled = true;

                                // Empty plus a cancelled token means the user cancelled, so the
                                // screen goes idle silently. Empty without cancellation offers a
                                // retry of this method.
                                if (string.IsNullOrEmpty(cardHash))
                                {
                                    if (recognitionCTS.Token.IsCancellationRequested)
                                    {
                                        OperationState = OperationState.None;
                                    }
                                    else
                                    {
                                        HandleSomethingWrongError(AddRFIDCardExecute);

                                    }
                                }
                                else
                                {
                                    var requestModel = CreateRfidCardForAddingRequest(cardHash);

                                    var response =
                                        await dataService.SendRFIDCard(requestModel, authorizeService.ActiveToken.AccessToken);

                                    // Conflict means the card is already registered. The view then
                                    // asks whether to override, and the answer arrives as the bool
                                    // parameter of `OverrideRFIDCardExecute`.
                                    if (response.Error != null && response.Error.ErrorCode == HttpStatusCode.Conflict)
                                    {
                                        OperationState = OperationState.RFIDCardOverride;
                                    }
                                    else
                                    {
                                        if (response.IsSuccess)
                                        {
                                            StatusText = Resources.RFIDCardSuccessString;
                                            ShowMessage(true, Resources.RFIDCardSuccessString);
                                        }
                                        else
                                        {
                                            StatusText = Resources.SomethingWrongString;
                                            HandleResponseError(response);
                                            ShowMessage(false);
                                        }

                                        IsListActionAvailable = true;
                                        OperationState = OperationState.None;
                                    }
                                }
                            }
                            catch (SystemException)
                            {
                                HandlePortError(AddRFIDCardExecute);
                                isDeviceAvailable = false;
                            }
                            finally
                            {
                                recognitionCTS?.Dispose();
                                recognitionCTS = null;
                            }
                        }
                        else
                        {
                            MessageBox.Show(Resources.ErrorOccurred);
                        }
                    }
                }
                else
                {
                    HandleNoInternetConnection();
                }

                // Frees the slot even when waiting in `RFIDCardOverride`. The override step itself
                // does not claim the slot.
                ReleaseCurrentProcess();
            }
        }

        /// <summary>
        /// Parses the hex card code into an int. "1A2B" becomes 6699 (1×4096 + 10×256 + 2×16 + 11),
        /// and "FFFFFFFF" becomes -1 because hex parsing keeps the 32-bit pattern. A value needing
        /// more than 32 bits throws `OverflowException`. `isOverride` is passed through so the
        /// server can replace an existing assignment.
        /// </summary>
        private RfidCardForAdding CreateRfidCardForAddingRequest(string cardHash, bool isOverride = false)
        {
            int cardNumber = int.Parse(cardHash, NumberStyles.HexNumber);

            return new RfidCardForAdding()
            {
                EmployeeId = CurrentEmployee.Id,
                RFIDCard = new RFIDCard
                {
                    CardNumber = cardNumber,
                },
                Override = isOverride
            };
        }

        /// <summary>
        /// Answers the conflict prompt. A true parameter resends the card read earlier
        /// (`RFIDCardProvider.CurrentCardHash`) with the override flag. False sends nothing. A
        /// failed token refresh is skipped silently. Every path ends with the state idle and list
        /// actions enabled.
        /// </summary>
        private async void OverrideRFIDCardExecute(object isOverride)
        {
            if (await CheckInternetConnection())
            {
                if (await authorizeService.RefreshTokenIfExpired())
                {
                    // Unboxing cast: a null parameter throws `NullReferenceException` and a
                    // non-bool throws `InvalidCastException`.
                    if ((bool)isOverride)
                    {
                        var requestModel = CreateRfidCardForAddingRequest(RFIDCardProvider.CurrentCardHash, true);

                        var response =
                            await dataService.SendRFIDCard(requestModel, authorizeService.ActiveToken.AccessToken);

                        if (response.IsSuccess)
                        {
                            ShowMessage(true, Resources.RFIDCardSuccessString);
                        }
                        else
                        {
                            StatusText = Resources.SomethingWrongString;
                            HandleResponseError(response);
                        }
                    }
                }
            }
            else
            {
                HandleNoInternetConnection();
            }

            OperationState = OperationState.None;
            IsListActionAvailable = true;
        }

        /// <summary>
        /// Waits 200 ms, then probes for the NFC reader only if no device is already marked
        /// available. Exceptions count as not found. A miss sets the port error state with a retry
        /// of `StartNFCOperationExecute`.
        /// </summary>
        private async Task FindNFCDevice()
        {
            await Task.Delay(200);
            if (!isDeviceAvailable)
            {
                OperationState = OperationState.NFCWaitingDevice;
                try
                {
                    isDeviceAvailable = await NFCProvider.FindDevice();
                }
                catch (SystemException)
                {
                    isDeviceAvailable = false;
                }
                if (!isDeviceAvailable)
                {
                    HandlePortError(StartNFCOperationExecute);
                }
            }
        }

        /// <summary>
        /// Same pattern for the RFID reader: 200 ms wait, probe only when not already available,
        /// exceptions count as not found, and a miss sets a port error retrying
        /// `AddRFIDCardExecute`.
        /// </summary>
        private async Task FindRFIDCardDevice()
        {
            await Task.Delay(200);
            if (!isDeviceAvailable)
            {
                OperationState = OperationState.RFIDCardWaitingDevice;
                try
                {
                    isDeviceAvailable = await RFIDCardProvider.FindDevice();
                }
                catch (SystemException)
                {
                    isDeviceAvailable = false;
                }
                if (!isDeviceAvailable)
                {
                    HandlePortError(AddRFIDCardExecute);
                }
            }
        }

        /// <summary>
        /// Same pattern for the fingerprint device, probing through the provider instance created
        /// by the current recognition run. A miss retries `StartRecognizeCommandExecute`.
        /// </summary>
        private async Task FindFingerprintsDevice(IFingerprintsParserProvider fingerprintsProvider)
        {
            await Task.Delay(200);
            if (!isDeviceAvailable)
            {
                OperationState = OperationState.RecognitionWaitingDevice;
                try
                {
                    isDeviceAvailable = await fingerprintsProvider.FindDevice();
                }
                catch (SystemException)
                {
                    isDeviceAvailable = false;
                }
                if (!isDeviceAvailable)
                {
                    HandlePortError(StartRecognizeCommandExecute);
                }

            }
        }

        /// <summary>
        /// Shared error presentation: stores the retry action and shows the error state with the
        /// port error text.
        /// </summary>
        private void HandlePortError(Action retryAction)
        {
            RetryCommand = new DelegateCommand(retryAction);
            OperationState = OperationState.RecognitionError;
            StatusText = Resources.PortError;
        }

        /// <summary>
        /// Same as `HandlePortError` but with the generic "something wrong" text.
        /// </summary>
        private void HandleSomethingWrongError(Action retryAction)
        {
            RetryCommand = new DelegateCommand(retryAction);
            OperationState = OperationState.RecognitionError;
            StatusText = Resources.SomethingWrongString;
        }

        /// <summary>
        /// HTTP 401 shows "access denied" and logs the user out. Any other error shows a generic
        /// dialog. `response.Error` must be non-null here.
        /// </summary>
        private void HandleResponseError(RequestSender.Response response)
        {
            if (response.Error.ErrorCode == HttpStatusCode.Unauthorized)
            {
                MessageBox.Show(Resources.AccessDenied);
                authorizeService.LogOut();
            }
            else
            {
                MessageBox.Show(Resources.ErrorOccurred);
            }
        }

        /// <summary>
        /// Adds a local record stamped with the current time and no template data, so the
        /// employee's fingerprint list shows the new entry without a reload.
        /// </summary>
        private void UpdateEmployeeFingerprints()
        {
            CurrentEmployee.Fingerprints.Add(
                new Fingerprint()
                {
                    ApplyingDate = DateTime.Now,
                    Description = descriptionText
                });
        }

        /// <summary>
        /// Regroups the given data by the selected key and passes the NFC filter to the grouping
        /// call. It always resets `OperationState` and clears the selection first. The parameter
        /// shadows the `employeesData` field, so a filtered search result is sorted without
        /// replacing the stored full list. An unmatched sort key leaves `Employees` null.
        /// </summary>
        private void SortEmployeeList(EmployeesData employeesData)
        {
            OperationState = OperationState.None;
            CurrentEmployee = null;
            List<GroupInfoList<Employee>> sortedEmployees = null;
            switch (currentSortValue.SortValue)
            {
                case SortValues.FirstName:
                    sortedEmployees = employeesData.GetGroupsByFirstNameLetter(currentNFCSortValue.SortValue);
                    break;

                case SortValues.LastName:
                    sortedEmployees = employeesData.GetGroupsByLastNameLetter(currentNFCSortValue.SortValue);
                    break;

                case SortValues.Position:
                    sortedEmployees = employeesData.GetGroupsByPosition(currentNFCSortValue.SortValue);
                    break;
            }
            Employees = sortedEmployees;
        }

        /// <summary>
        /// Loads employees when online and the token refresh succeeds. It stores them as the new
        /// full list, groups them, and toggles list actions and the empty flag by whether any were
        /// returned. A failed refresh retries the whole load once through `retry: true`. The nested
        /// call has its own balanced `BusyCount` pair, so the count returns to its start value.
        /// </summary>
        private async Task UpdateEmployees(bool retry = false)
        {
            if (await CheckInternetConnection())
            {
                BusyCount++;
                IsListActionAvailable = false;

                if (await authorizeService.RefreshTokenIfExpired())
                {
                    var employeesResponse =
                        await dataService.GetEmployees(authorizeService.ActiveToken.AccessToken);

                    if (employeesResponse.IsSuccess)
                    {
                        employeesData = new EmployeesData(employeesResponse.Result);
                        SortEmployeeList(employeesData);

                        // An empty result disables list actions and raises `IsEmployeesListEmpty`,
                        // so the view can show an empty state instead of a blank list.
                        if (employeesData.Collection.Any())
                        {
                            IsListActionAvailable = true;
                            IsEmployeesListEmpty = false;
                        }
                        else
                        {
                            IsListActionAvailable = false;
                            IsEmployeesListEmpty = true;
                        }
                    }
                    else
                    {
                        HandleEmployeesResponse(employeesResponse);
                    }
                }
                else
                {
                    // Example: first call fails to refresh, so it calls itself with `retry` true.
                    // If that one also fails it skips recursion, and both calls set list actions
                    // available.
                    if (!retry) await UpdateEmployees(retry: true);
                    IsListActionAvailable = true;
                }

                BusyCount--;
            }
            else
            {
                HandleNoInternetConnection();
            }
        }

        /// <summary>
        /// Offers a retry of the full employee reload, shows the "no employees" status and then the
        /// error dialog or logout for the response.
        /// </summary>
        private void HandleEmployeesResponse(RequestSender.Response<List<Employee>> employeesResponse)
        {
            RetryCommand = new DelegateCommand(UpdateEmployeesCommandExecute);
            OperationState = OperationState.RecognitionError;
            StatusText = Resources.NoEmployees;
            HandleResponseError(employeesResponse);
        }

        /// <summary>
        /// Uses the given text only for a success with a non-null message. For example, (true,
        /// "saved") shows "saved", while (true, null) or (false, "saved") show the generic error
        /// text. The non-short-circuit `&amp;` on two bools gives the same result as `&amp;&amp;`.
        /// </summary>
        public void ShowMessage(bool isSuccess, string message = null)
        {
            Message = message != null & isSuccess ? message : Resources.SomethingWrongString;
            // Setting false then true forces a change notification even when a message is already
            // visible.
            IsMessageVisible = false;
            IsMessageVisible = true;
            IsSuccessMessage = isSuccess;
        }

        /// <summary>
        /// Translates fingerprint device events into screen states while a recognition run is
        /// subscribed. Progress events move through put finger, taking finger, timing and
        /// successful. Device-level failures, including `WaitForFinger` and `TemplateCreating`,
        /// mark the device unavailable. Capture failures and mismatches after the second pass show
        /// errors with a retry of recognition. `FingerRemoved` is ignored, and unknown values get
        /// the generic error.
        /// </summary>
        private void OnDeviceStateChanged(object sender, ValueChangedEventArgs<FingerprintsDeviceState> e)
        {

            switch (e.Value)
            {
                case FingerprintsDeviceState.BufferClearing:
                    OperationState = OperationState.RecognitionPreparing;
                    break;

                case FingerprintsDeviceState.RecognitionError:
                case FingerprintsDeviceState.FingerprintsMissmatched:

                    // Only true after two `WaitForRecognition` events. Mismatches during the first
                    // pass are therefore ignored, and only later ones ask for a second
                    // confirmation.
                    if (secondConfirmation != null && secondConfirmation.Value)

                    {
                        OperationState = OperationState.SecondRecognitionConfirmation;
                    }
                    break;

                case FingerprintsDeviceState.RecognitionFailed:
                    RetryCommand = new DelegateCommand(StartRecognizeCommandExecute);
                    OperationState = OperationState.RecognitionError;
                    StatusText = Resources.FingerprintsMissmatched;
                    break;

                case FingerprintsDeviceState.RegistrationError:
                case FingerprintsDeviceState.DeviceError:
                case FingerprintsDeviceState.WaitForFinger:
                case FingerprintsDeviceState.TemplateCreating:
                    RetryCommand = new DelegateCommand(StartRecognizeCommandExecute);
                    OperationState = OperationState.RecognitionError;
                    StatusText = Resources.DeviceError;
                    // Forces the next recognition run to probe for the device again instead of
                    // trusting a device that reported an error.
                    isDeviceAvailable = false;
                    break;

                case FingerprintsDeviceState.TemplateAbsent:
                case FingerprintsDeviceState.PortError:
                case FingerprintsDeviceState.FingerprintCapturingError:
                    RetryCommand = new DelegateCommand(StartRecognizeCommandExecute);
                    OperationState = OperationState.RecognitionError;
                    StatusText = Resources.RecognitionError;
                    break;

                case FingerprintsDeviceState.FingerAbsent:
                    OperationState = OperationState.RecognitionPutTheFinger;
                    break;

                case FingerprintsDeviceState.FingerPresented:
                    OperationState = OperationState.RecognitionTakingOfFinger;
                    break;

                case FingerprintsDeviceState.FingerRecognized:
                    OperationState = OperationState.RecognitionTiming;
                    break;

                case FingerprintsDeviceState.WaitForRecognition:
                    // Counts passes: null becomes false on the first event, and false or true
                    // becomes true on later ones.
                    secondConfirmation = secondConfirmation != null;
                    break;

                case FingerprintsDeviceState.TemplateCreatedSuccessfully:
                    OperationState = OperationState.RecognitionSuccessful;
                    break;

                case FingerprintsDeviceState.FingerRemoved:
                    break;

                default:
                    HandleSomethingWrongError(StartRecognizeCommandExecute);
                    break;
            }
        }

        /// <summary>
        /// Asks the server for a new NFC record set for the selected employee and replaces the
        /// local collection with it. It does not use `TryEnterProcess`, so it can run during
        /// another device task. `currentEmployee` must be non-null.
        /// </summary>
        private async void CreateNFCExecute()
        {
            if (await CheckInternetConnection())
            {
                BusyCount++;

                if (await authorizeService.RefreshTokenIfExpired())
                {
                    var response =
                        await dataService.GenerateNewNfc(currentEmployee.Id, authorizeService.ActiveToken.AccessToken);

                    if (response.IsSuccess)
                    {
                        currentEmployee.NearFieldCommunications = response.Result;
                        // The employee reference did not change, so its dependent properties are
                        // announced by hand for bindings to reread the new NFC records.
                        OnPropertyChanged(() => CurrentEmployee);
                        OnPropertyChanged(() => NFCDataExists);
                        OnPropertyChanged(() => QRData);
                        MessageBox.Show(Resources.NewNFCCreatedString);
                    }
                    else
                    {
                        // Retries this same method and uses the shared error state with the NFC
                        // creation error text.
                        RetryCommand = new DelegateCommand(CreateNFCExecute);
                        OperationState = OperationState.RecognitionError;
                        StatusText = Resources.CreateNFCError;
                        HandleResponseError(response);
                    }
                }
                else
                {
                    MessageBox.Show(Resources.ErrorOccurred);
                }

                BusyCount--;
            }
            else
            {
                HandleNoInternetConnection();
            }
        }

        /// <summary>
        /// Queues disabling of the cancel button on the UI dispatcher. It resets the screen and
        /// frees the slot through `Cancel()`, then signals the pending device call. The slot is
        /// free before the awaited device call returns, and each device task re-enables the cancel
        /// button when its call completes.
        /// </summary>
        private void CancelRecognitionCommandExecute()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new Action(() =>
                    {
                        IsCancelButtonEnabled = false;
                    }));

            Cancel();
            recognitionCTS?.Cancel();
        }

        #endregion COMMAND EXECUTION

        /// <summary>
        /// On every navigation to this view it disables list actions and reads the journal's
        /// current entry. It reloads employees only when online and that entry is the settings view
        /// name, which picks up changes made in settings. Throws on a null context.
        /// </summary>
        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext == null) throw new ArgumentNullException(nameof(navigationContext));

            IsListActionAvailable = false;

            var currentEntry = navigationContext.NavigationService.Journal.CurrentEntry;
            string navigationEntryUri = currentEntry.Uri.OriginalString;

            if (await CheckInternetConnection())
            {
                if (!string.IsNullOrWhiteSpace(navigationEntryUri))
                {
                    if (navigationEntryUri == ViewsNames.SettingsViewName)
                    {
                        await UpdateEmployees();
                    }
                }
            }
        }

        /// <summary>
        /// Single place for the offline dialog shown by every operation whose connectivity check
        /// fails.
        /// </summary>
        private void HandleNoInternetConnection()
        {
            MessageBox.Show(Resources.NoInternetString);
        }
    }
}
