/*
 * Backs the top menu bar: the driver's current status text, button visibility flags, a log-errors
 * indicator and commands that open other screens. The status is read from ILoggedUser at
 * construction and then follows its DriverStatusChanged event. The log-errors flag works only
 * after Init, which subscribes to HasErrorsUpdated and starts CheckForErrorsAsync without awaiting
 * it. The check's result then arrives through that event. Dispose removes both handlers.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Events;
using TELLALIX.Mobile.Core.Entities.Enums;
using System.Windows.Input;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class TopMenuViewModel : BaseViewModel
    {
        private readonly ILoggedUser _loggedUser;
        private readonly ICommand _changeStatusCommand;
        private readonly ICommand _showSettingsMenuCommand;
        private readonly ICommand _showDashboardCommand;
        private readonly ICommand _addTripCommand;
        private readonly ICommand _logSettingsCommand;
        /// <summary>
        /// Copied from LoggedUser at construction, so the status text is ready before any change
        /// event arrives.
        /// </summary>
        private DriverStatus _driverStatus;
        /// <summary>
        /// Nothing in this class assigns the three button visibility flags; only outside callers
        /// set them.
        /// </summary>
        private bool _showAddTripButton;
        private bool _hasLogErrors;
        private readonly ILogAuditErrorService _logAuditErrorService;
        private bool _showSettingsButton;
        private bool _showLogSettingsButton;

        public TopMenuViewModel(ILoggedUser loggedUser, ILogAuditErrorService logAuditErrorService)
        {
            _loggedUser = loggedUser;
            _driverStatus = _loggedUser.DriverStatus;
            _changeStatusCommand = new MvxCommand(DoChangeStatusCommand);
            _showSettingsMenuCommand = new MvxCommand(DoShowSettingsMenuCommand);
            _showDashboardCommand = new MvxCommand(DoShowDashboardCommand);
            _addTripCommand = new MvxCommand(DoAddTripCommand);
            _logSettingsCommand = new MvxCommand(DoShowLogSettingsCommand);
            _logAuditErrorService = logAuditErrorService;

            // Subscribed in the constructor, unlike the audit error handler, which waits for Init.
            _loggedUser.DriverStatusChanged += OnDriverStatusChanged;
        }

        public void Init()
        {
            _logAuditErrorService.HasErrorsUpdated += LogAuditErrorsUpdated;

            // Forget drops the task, so the check's outcome reaches HasLogErrors only through the
            // HasErrorsUpdated handler.
            _logAuditErrorService.CheckForErrorsAsync().Forget();
        }

        private void LogAuditErrorsUpdated(object sender, EventArgs e)
        {
            // The event carries no data; the handler reads the service's HasErrorsInLast14Days
            // flag at the moment it fires.
            HasLogErrors = _logAuditErrorService.HasErrorsInLast14Days;
        }
        private void DoAddTripCommand()
        {
            DoShowViewModel<AddTripViewModel>();
        }

        [UsedImplicitly]
        public string CurrentStatusString
        {
            // Text form of the stored status via GetStringValue, refreshed through
            // OnDriverStatusChanged.
            get { return _driverStatus.GetStringValue(); }
        }

        [UsedImplicitly]
        public ICommand ChangeStatusCommand
        {
            get { return _changeStatusCommand; }
        }

        [UsedImplicitly]
        public ICommand ShowSettingsMenuCommand
        {
            get { return _showSettingsMenuCommand; }
        }

        [UsedImplicitly]
        public ICommand AddTripCommand
        {
            get { return _addTripCommand; }
        }

        public ICommand ShowDashboardCommand
        {
            get { return _showDashboardCommand; }
        }

        public ICommand LogSettingsCommand
        {
            get { return _logSettingsCommand; }
        }

        public override void Dispose()
        {
            _loggedUser.DriverStatusChanged -= OnDriverStatusChanged;
            // Removes both handlers, so neither service keeps calling into this instance after
            // disposal.
            _logAuditErrorService.HasErrorsUpdated -= LogAuditErrorsUpdated;
        }

        /// <summary>
        /// Static because it touches no instance state; it shows the settings menu through
        /// SettingsMenuServiceExtension instead of navigating.
        /// </summary>
        private static void DoShowSettingsMenuCommand()
        {
            SettingsMenuServiceExtension.Show();
        }

        private void DoShowLogSettingsCommand()
        {
            DoShowViewModel<LogSettingsViewModel>();
        }

        private void DoChangeStatusCommand()
        {
            DoShowViewModel<ChangeDriverStatusViewModel>();
        }

        public bool HasLogErrors
        {
            get { return _hasLogErrors; }
            set 
            {
                // Each of these setters raises a change notification even when the value is
                // unchanged.
                _hasLogErrors = value;
                RaisePropertyChanged(() => HasLogErrors);
            }
        }

        [UsedImplicitly]
        public bool ShowAddTripButton
        {
            get { return _showAddTripButton; }
            set
            {
                _showAddTripButton = value;
                RaisePropertyChanged(() => ShowAddTripButton);
            }
        }

        public bool ShowSettingsButton
        {
            get { return _showSettingsButton; }
            set
            {
                _showSettingsButton = value;
                RaisePropertyChanged(() => ShowSettingsButton);
            }
        }

        public bool ShowLogSettingsButton
        {
            get { return _showLogSettingsButton; }
            set
            {
                _showLogSettingsButton = value;
                RaisePropertyChanged(() => ShowLogSettingsButton);
            }
        }

        private void OnDriverStatusChanged(object sender, DriverStatusChangedEventArgs eventArgs)
        {
            _driverStatus = eventArgs.DriverStatus;
            // Notifies on CurrentStatusString, the bound property that formats the stored status.
            RaisePropertyChanged(() => CurrentStatusString);
        }

        private void DoShowDashboardCommand()
        {
            DoShowViewModel<OverviewViewModel>();
        }
    }
}
