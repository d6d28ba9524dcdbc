/*
 * Drives the side settings menu: each navigation command hides the menu through
 * SettingsMenuServiceExtension and then shows its target view model. Init subscribes to the log
 * audit service's HasErrorsUpdated event and starts an error check without waiting for it, so the
 * result only arrives through that event, which sets HasLogErrors and HasNoErrors. The constructor
 * sets ShowChangePassword from whether the logged user is a guest.
 */
namespace TELLALIX.Mobile.Core.ViewModels
{
    #region Namespaces

    using System.Threading.Tasks;
    using System.Windows.Input;

    using BusinessLayer;

    using Cirrious.MvvmCross.ViewModels;

    using JetBrains.Annotations;

    using Utility.Extensions;

    #endregion

    /// <summary>
    /// Interface of the right setting menu
    /// </summary>
    public class RightSettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// These three are kept as IMvxCommand and exposed with that type, while the rest are
        /// exposed as plain ICommand.
        /// </summary>
        private readonly IMvxCommand _supportCommand;
        private readonly IMvxCommand _userProfileCommand;
        private readonly IMvxCommand _backCommand;
        private readonly ILoggedUser _loggedUser;
        private readonly ICommand _documentsCommand;
        private readonly ICommand _showDashboardCommand;
        private readonly ICommand _showAtlasCommand;
        private readonly ICommand _showTripsCommand;
        private readonly ICommand _showLogsCommand;
        private readonly ICommand _showIndustryNewsCommand;
        private readonly ICommand _rateShippersCommand;

        private readonly ILogAuditErrorService _logAuditErrorService;
        private bool _hasLogErrors;
        private bool _showIndustryNews;
        private bool _showChangePassword;

        /// <summary>
        /// Initializes a new instance of the <see cref="RightSettingsViewModel" /> class.
        /// </summary>
        public RightSettingsViewModel(ILoggedUser loggedUser, ILogAuditErrorService logAuditErrorService)
        {
            _loggedUser = loggedUser;
            // Must come after _loggedUser is assigned, because it reads IsGuest; it raises a
            // change notification from the constructor.
            UpdateChangePassword();
            _supportCommand = new MvxCommand(DoSupportCommand);
            _userProfileCommand = new MvxCommand(DoUserProfileCommand);
            _backCommand = new MvxCommand(DoBackCommand);
            _documentsCommand = new MvxCommand(DoGoToDocumentsCommand);
            _showDashboardCommand = new MvxCommand(DoShowDashboardCommand);
            _showAtlasCommand = new MvxCommand(DoShowAtlasCommand);
            _showTripsCommand = new MvxCommand(DoShowTripsCommand);
            _showLogsCommand = new MvxCommand(DoShowLogsCommand);
            _showIndustryNewsCommand = new MvxCommand(DoShowIndustryNewsCommand);
            _rateShippersCommand = new MvxCommand(DoRateShippersCommand);
            // Assigned last, which is fine because only Init and the event handler use it, and
            // both run after construction.
            _logAuditErrorService = logAuditErrorService;
        }

        public void Init()
        {
            // Removing the handler before adding it keeps exactly one subscription when Init runs
            // more than once; removing a handler that is not attached has no effect.
            _logAuditErrorService.HasErrorsUpdated -= LogAuditErrorsUpdated;
            _logAuditErrorService.HasErrorsUpdated += LogAuditErrorsUpdated;
            // Init returns without waiting; the check's outcome reaches this view model only
            // through HasErrorsUpdated.
            Task.Factory.StartNew(async () => await _logAuditErrorService.CheckForErrorsAsync());
        }

        /// <summary>
        /// Updates change password if branch to "Guest"
        /// </summary>
        public void UpdateChangePassword()
        {
            // Guests do not see the change-password item; other users do.
            ShowChangePassword = !_loggedUser.IsGuest;
        }

        /// <summary>
        /// Gets the SupportCommand
        /// </summary>
        public IMvxCommand ShowSupportCommand
        {
            get
            {
                return _supportCommand;
            }
        }

        /// <summary>
        /// Gets the UserProfileCommand
        /// </summary>
        public IMvxCommand ChangeProfileCommand
        {
            get
            {
                return _userProfileCommand;
            }
        }

        /// <summary>
        /// Gets the BackCommand
        /// </summary>
        public IMvxCommand BackCommand
        {
            get
            {
                return _backCommand;
            }
        }

        /// <summary>
        /// Gets SHowDocumentCommand
        /// </summary>
        [UsedImplicitly]
        public ICommand ShowDocumentsCommand
        {
            get
            {
                return _documentsCommand;
            }
        }

        /// <summary>
        /// Gets ShowDashboardCommand
        /// </summary>
        [UsedImplicitly]
        public ICommand ShowDashboardCommand
        {
            get
            {
                return _showDashboardCommand;
            }
        }

        /// <summary>
        /// Gets ShowAtlasCommand
        /// </summary>
        [UsedImplicitly]
        public ICommand ShowAtlasCommand
        {
            get
            {
                return _showAtlasCommand;
            }
        }

        /// <summary>
        /// Gets ShowTripsCommand
        /// </summary>
        [UsedImplicitly]
        public ICommand ShowTripsCommand
        {
            get
            {
                return _showTripsCommand;
            }
        }

        /// <summary>
        /// Gets ShowLogsCommand
        /// </summary>
        [UsedImplicitly]
        public ICommand ShowLogsCommand
        {
            get
            {
                return _showLogsCommand;
            }
        }

        /// <summary>
        /// Gets ShowIndustryNewsCommand
        /// </summary>
        [UsedImplicitly]
        public ICommand ShowIndustryNewsCommand
        {
            get
            {
                return _showIndustryNewsCommand;
            }
        }

        /// <summary>
        /// Gets ShowRateShippersCommand
        /// </summary>
        [UsedImplicitly]
        public ICommand ShowRateShippersCommand
        {
            get
            {
                return _rateShippersCommand;
            }
        }

        /// <summary>
        /// Gets DocumentsEnabled
        /// </summary>
        [UsedImplicitly]
        public bool DocumentsEnabled
        {
            get
            {
                // The documents item is enabled unconditionally.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether show industry news item
        /// </summary>
        [UsedImplicitly]
        public bool ShowIndustryNews
        {
            get
            {
                return _showIndustryNews;
            }

            set
            {
                _showIndustryNews = value;
                RaisePropertyChanged(() => ShowIndustryNews);
            }
        }

        /// <summary>
        /// Gets a value indicating whether show change password item
        /// </summary>
        public bool ShowChangePassword
        {
            get
            {
                return _showChangePassword;
            }

            set
            {
                _showChangePassword = value;
                RaisePropertyChanged(() => ShowChangePassword);
            }
        }

        /// <summary>
        /// Gets screen event for analytic
        /// </summary>
        public string AnalyticEvent
        {
            get
            {
                // A fixed screen name for analytics.
                return "Tools menu screen";
            }
        }

        /// <summary>
        /// HasNoErrors is computed from the same field and has no setter, so this setter also
        /// raises its notification.
        /// </summary>
        public bool HasLogErrors
        {
            get
            {
                return _hasLogErrors;
            }
            set
            {
                _hasLogErrors = value;
                RaisePropertyChanged(() => HasNoErrors);
                RaisePropertyChanged(() => HasLogErrors);
            }
        }

        /// <summary>
        /// Always the inverse of HasLogErrors and refreshed only through that property's setter.
        /// </summary>
        public bool HasNoErrors
        {
            get
            {
                return !_hasLogErrors;
            }
        }

        /// <summary>
        /// Closes the menu
        /// </summary>
        private static void CloseMenu()
        {
            // Static, because it uses only the static menu extension and no instance state.
            SettingsMenuServiceExtension.Hide();
        }

        /// <summary>
        /// Shows side menu
        /// </summary>
        public void ShowSideMenu()
        {
            SettingsMenuServiceExtension.Show();
        }

        /// <summary>
        /// The support and profile commands hide the menu by calling CloseMenu directly, while the
        /// other navigation commands go through DoBackCommand, which does the same thing.
        /// </summary>
        public void DoSupportCommand()
        {
            CloseMenu();
            this.DoShowViewModel<SupportViewModel>();
        }

        public void DoUserProfileCommand()
        {
            CloseMenu();
            this.DoShowViewModel<UserProfileViewModel>();
        }

        public void DoBackCommand()
        {
            CloseMenu();
        }

        /// <summary>
        /// The sender and event args are ignored; the current state is read from the service's
        /// HasErrorsInLast14Days.
        /// </summary>
        private void LogAuditErrorsUpdated(object sender, System.EventArgs e)
        {
            HasLogErrors = _logAuditErrorService.HasErrorsInLast14Days;
        }

        private void DoRateShippersCommand()
        {
            DoBackCommand();
            // Navigation parameters are passed as an anonymous object: the Nearby action and a
            // null shipperId.
            this.DoShowViewModel<RateShippersViewModel>(
                new { action = RateShippersViewModel.RateAction.Nearby, shipperId = default(int?) });
        }

        /// <summary>
        /// Like the handlers below it, this hides the menu before navigating, so the menu is closed
        /// when the target screen appears.
        /// </summary>
        private void DoShowDashboardCommand()
        {
            DoBackCommand();
            this.DoShowViewModel<OverviewViewModel>();
        }

        private void DoShowAtlasCommand()
        {
            DoBackCommand();
            this.DoShowViewModel<MapScreenViewModel>();
        }

        private void DoShowTripsCommand()
        {
            DoBackCommand();
            this.DoShowViewModel<TripListViewModel>();
        }

        private void DoShowLogsCommand()
        {
            DoBackCommand();
            this.DoShowViewModel<LogViewModel>();
        }

        private void DoShowIndustryNewsCommand()
        {
            DoBackCommand();
            this.DoShowViewModel<IndustryNewsViewModel>();
        }

        private void DoGoToDocumentsCommand()
        {
            DoBackCommand();
            this.DoShowViewModel<DocumentListViewModel>();
        }
    }
}
