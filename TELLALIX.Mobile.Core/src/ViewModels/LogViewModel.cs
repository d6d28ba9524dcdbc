/*
 * Drives the screen for one driver's log day, switching between a logs tab and a recap tab. It
 * loads that day's status events and log header when the date changes, and it moves the user to
 * the share, DVIR, edit, sign and inspection screens. Most of those moves first await
 * CanHandleLogForCurrentDateAsync and pass the date as an "MM/dd/yyyy" string. Init must run
 * first: it sets the date through the base class, picks the starting tab and works out the
 * disabled-logbook overlay. The enable-logbook command saves the user's flag locally at once and
 * then syncs it to the server in the background.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// Fills IAnalytical through AnalyticEvent and gets the log date, header display and date
    /// checks from LogHeaderBaseViewModel.
    /// </summary>
    public class LogViewModel : LogHeaderBaseViewModel, IAnalytical
    {
        private readonly IDriverLogEvents _driverLogEvents;
        private readonly ServiceLayer.Web.IAuthorize _authorize;
        private readonly ICommand _showDvirCommand;
        private readonly ICommand _showLogShareCommand;
        private readonly ICommand _showMoreCommand;
        private readonly ICommand _goToLogEditCommand;
        private readonly ICommand _goToInspectionCommand;
        private readonly ICommand _signLogCommand;
        private readonly ICommand _logsCommand;
        private readonly ICommand _recapCommand;

        private readonly ICommand _enableLogbookCommand;

        /// <summary>
        /// These two flags are always opposites, because each property setter also writes the other
        /// one. The constructor starts on the logs tab.
        /// </summary>
        private bool _logsActive;
        private bool _recapActive;

        /// <summary>
        /// ShowLogData usually clears this same instance and fills it again. It swaps in a new
        /// instance only when no events come back.
        /// </summary>
        private ObservableCollection<DriverStatuses> _statuses = new ObservableCollection<DriverStatuses>();
        private bool _hideExtraMenu;
        private bool _isCurrentDay;
        private bool _showDisabledOverlay;

        public LogViewModel(ITimeZoneService timeZoneService, ILoggedUser loggedUser,
            IDriverLogHeader driverLogHeader, IToolService toolService, IDriverLogEvents driverLogEvents,
            IUserDataAccess userDataAccess, ILogAuditErrorService logAuditErrorService,
            ServiceLayer.Web.IAuthorize authorize)
            : base(driverLogHeader, loggedUser, timeZoneService, toolService, userDataAccess, logAuditErrorService)
        {
            _driverLogEvents = driverLogEvents;
            _authorize = authorize;
            _logsActive = true;

            _showLogShareCommand = new MvxCommand(DoShowLogShareCommand);
            _showDvirCommand = new MvxCommand(DoShowDvirCommand);
            _showMoreCommand = new MvxCommand(DoShowMoreCommand);
            _goToLogEditCommand = new MvxCommand(DoGoToLogEditCommand);
            _goToInspectionCommand = new MvxCommand(DoGoToInspectionCommand);
            // The sign button's enabled state comes from the synchronous date check, not from the
            // async one the other navigation commands await.
            _signLogCommand = new MvxCommand(DoSignLogCommand, CanExecuteSignLogCommand);

            _logsCommand = new MvxCommand(() =>
            {
                LogsActive = true;
            });

            _recapCommand = new MvxCommand(() =>
            {
                RecapActive = true;
            });

            _enableLogbookCommand = new MvxCommand(DoEnableLogbookCommand);
        }

        /// <summary>
        /// The local update, the hidden overlay and the recap refresh all happen at once, so the UI
        /// unlocks without waiting for the network. If ChangeProfile returns false or throws,
        /// NeedSync is left as it was.
        /// </summary>
        private void DoEnableLogbookCommand()
        {
            LoggedUser.User.LogsEnabled = true;
            UserDataAccess.Update(LoggedUser.User, true);

            ShowDisabledOverlay = false;

            // Lets the recap part work out its own logbook state again now that LogsEnabled is
            // true.
            RecapViewModel.UpdateLogActive();

            // Sync logs enabled changed
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    var result = _authorize.ChangeProfile(LoggedUser.User);
                    if (result)
                    {
                        LoggedUser.User.NeedSync = false;
                        UserDataAccess.Update(LoggedUser.User, false);
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
            });
        }

        [UsedImplicitly]
        public ICommand ShowLogShareCommand
        {
            get { return _showLogShareCommand; }
        }

        [UsedImplicitly]
        public ICommand ShowDvirCommand
        {
            get { return _showDvirCommand; }
        }

        [UsedImplicitly]
        public ICommand MoreCommand
        {
            get { return _showMoreCommand; }
        }

        public ICommand GoToLogEditCommand
        {
            get { return _goToLogEditCommand; }
        }

        public ICommand GoToInspectionCommand
        {
            get { return _goToInspectionCommand; }
        }

        public ICommand SignLogCommand
        {
            get { return _signLogCommand; }
        }

        public ICommand RecapCommand {
            get { return _recapCommand; }
        }

        public ICommand LogsCommand {
            get { return _logsCommand; }
        }

        public ICommand EnableLogbook {
            get { return _enableLogbookCommand; }
        }

        /// <summary>
        /// Setting either property flips the other one and raises a change for both, so the two tab
        /// bindings stay consistent. For example, LogsActive = false leaves RecapActive true.
        /// </summary>
        public bool LogsActive
        {
            get { return _logsActive; }
            set {
                _logsActive = value;
                _recapActive = !value;
                RaisePropertyChanged(() => RecapActive);
                RaisePropertyChanged(() => LogsActive);
            }
        }

        public bool RecapActive
        {
            get { return _recapActive; }
            set
            {
                _recapActive = value;
                _logsActive = !value;
                RaisePropertyChanged(() => RecapActive);
                RaisePropertyChanged(() => LogsActive);
            }
        }

        /// <summary>
        /// The fixed name this screen reports to analytics through IAnalytical.
        /// </summary>
        public string AnalyticEvent
        {
            get { return "Daily HOS Log portrait"; }
        }

        [UsedImplicitly]
        public bool HideExtraMenu
        {
            get { return _hideExtraMenu; }
            set
            {
                _hideExtraMenu = value;
                RaisePropertyChanged(() => HideExtraMenu);
            }
        }

        /// <summary>
        /// Only the exact string "recap" opens the recap tab. Any other value, null included, opens
        /// logs. The overlay is worked out afterwards, from the logged user's current flag.
        /// </summary>
        public void Init(string logDate, string tab)
        {
            base.Init(logDate);
            this.RecapActive = tab == "recap";
            UpdateLogActive();
        }

        public ObservableCollection<DriverStatuses> Statuses {
            get { return _statuses; }
            private set {
                _statuses = value;
                RaisePropertyChanged(() => Statuses);
            }
        }

        /// <summary>
        /// The view loads only when the async check passes. If it fails, the previous day's
        /// statuses and header stay on screen. Because the method is async void, the caller can't
        /// await it, but ShowLogData catches and logs its own errors.
        /// </summary>
        protected async override void OnLogDateChanged()
        {
            if (await CanHandleLogForCurrentDateAsync())
            {
                ShowLogData();
            }
        }

        /// <summary>
        /// Any day other than today forces the logs tab. For example, with today as the 10th,
        /// moving to the 9th sets IsCurrentDay to false and LogsActive to true. Moving to the 10th
        /// sets IsCurrentDay to true and keeps the current tab.
        /// </summary>
        protected override void DoBeforeMoveToAnotherDay(DateTime date)
        {
            var today = TimeZoneService.GetLoggedUserNow().Date;
            var newIsCurrentDay = (today == date.Date);
            IsCurrentDay = newIsCurrentDay;
            if (newIsCurrentDay)
                return;
            LogsActive = true;
        }

        public bool IsCurrentDay
        {
            get { return _isCurrentDay; }
            set
            {
                _isCurrentDay = value;
                RaisePropertyChanged(() => IsCurrentDay);
            }
        }

        /// <summary>
        /// The share, DVIR and edit handlers below all follow this pattern: an async void check,
        /// then navigation with a date string formatted through Config.CultureInfo. Each catches
        /// its own exceptions, since an async void method has no caller that can observe them.
        /// </summary>
        private async void DoShowLogShareCommand()
        {
            try
            {
                var canCreateShare = await CanHandleLogForCurrentDateAsync();
                if (canCreateShare)
                {
                    DoShowViewModel<LogShareViewModel>(new
                    {
                        logDate = LogDateField.ToString("MM/dd/yyyy", Config.CultureInfo)
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private async void DoShowDvirCommand()
        {
            try
            {
                var canCreateDvir = await CanHandleLogForCurrentDateAsync();
                if (canCreateDvir)
                {
                    DoShowViewModel<DvirViewModel>(new
                    {
                        logDate = LogDateField.ToString("MM/dd/yyyy", Config.CultureInfo)
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private async void DoGoToLogEditCommand()
        {
            try
            {
                var canEdit = await CanHandleLogForCurrentDateAsync();
                if(canEdit)
                    DoShowViewModel<LogEditBViewModel>(new {logDate = LogDateField.ToString("MM/dd/yyyy", Config.CultureInfo)});
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Each press flips the flag, so two presses bring the menu back to its first state.
        /// </summary>
        private void DoShowMoreCommand()
        {
            HideExtraMenu = !HideExtraMenu;
        }

        /// <summary>
        /// The existing collection is cleared before the null check, so a failed load never leaves
        /// stale rows. A null result shows an alert and assigns a fresh empty collection, which
        /// raises Statuses. The header is fetched and shown in both cases.
        /// </summary>
        private void ShowLogData()
        {
            try
            {
                var driverStatuses = _driverLogEvents.GetEvents(LogDateField);
                _statuses.Clear();
                if (driverStatuses == null)
                {
                    DialogServiceExtensions.ShowAlertWithOkBtn("Can't get data for this day. Try later.", "Error");
                    Statuses = new ObservableCollection<DriverStatuses>();
                }
                else
                {
                    foreach (var status in driverStatuses)
                    {
                        status.Date = status.Date;
                        _statuses.Add(status);
                    }
                }

                var driverHeader = DriverLogHeader.GetLogHeader(LogDateField);

                ShowHeader(driverHeader);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region Sign log button

        private void DoSignLogCommand()
        {
            try
            {
                // AlreadySigned is always false from this screen. The sign view gets the same
                // formatted date string as the other navigation targets.
                var certificationData = new SignLogData()
                {
                    AlreadySigned = false,
                    LogDate = LogDateField.ToString("MM/dd/yyyy", Config.CultureInfo)
                };

                DoShowViewModel<SignLogViewModel>(certificationData);

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Enables signing by reusing the base class's synchronous form of the same date check.
        /// </summary>
        private bool CanExecuteSignLogCommand()
        {
            return CanHandleLogForCurrentDate();
        }

        #endregion

        /// <summary>
        /// This is the only navigation here with no date check and no date parameter.
        /// </summary>
        private void DoGoToInspectionCommand()
        {
            DoShowViewModel<InspectionStartViewModel>();
        }

        public bool ShowDisabledOverlay {
            get { return _showDisabledOverlay; }
            set {
                _showDisabledOverlay = value;
                RaisePropertyChanged(() => ShowDisabledOverlay);
            }
        }


        /// <summary>
        /// LogsEnabled is nullable, and the overlay shows only when it is explicitly false. For
        /// example, false gives true and not HasValue-false, so the overlay shows. True gives
        /// false, and null gives false from HasValue, so both hide it.
        /// </summary>
        public void UpdateLogActive() {
            var logsEnabled = LoggedUser.User.LogsEnabled;
            ShowDisabledOverlay = !logsEnabled.GetValueOrDefault() && logsEnabled.HasValue;
        }
    }
}
