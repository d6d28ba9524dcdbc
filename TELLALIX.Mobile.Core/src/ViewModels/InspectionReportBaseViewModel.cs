/*
 * Base for inspection report screens: it holds the inspection day count taken from a navigation
 * parameter and exposes a done command and a generate-report command. Generating passes the
 * subclass's GenerateReport to DialogServiceExtensions.ShowPreloaderAsync and awaits it. Done runs
 * CloseCommand, then shows AuthenticationViewModel for users who are not guests. Each command
 * catches and logs its own exceptions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public abstract class InspectionReportBaseViewModel : BaseViewModel
    {
        protected readonly ILoggedUser LoggedUser;

        private readonly ICommand _doneCommand;
        private readonly ICommand _generateReportCommand;

        private int _inspectionDaysCount;

        protected InspectionReportBaseViewModel(ILoggedUser loggedUser)
        {
            LoggedUser = loggedUser;
            _doneCommand = new MvxCommand(DoDoneCommand);
            _generateReportCommand = new MvxCommand(DoGenerateReportCommand);
        }

        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        public int InspectionDaysCount
        {
            get
            {
                return _inspectionDaysCount;
            }
            set
            {
                _inspectionDaysCount = value;
                RaisePropertyChanged(() => InspectionDaysCount);
            }
        }

        public ICommand GenerateReportCommand
        {
            get { return _generateReportCommand; }
        }

        public ICommand DoneCommand
        {
            get { return _doneCommand; }
        }

        private void DoDoneCommand()
        {
            try
            {
                CloseCommand.Execute(null);

                // Guests stop after the close. Other users get their login passed on, or an empty
                // login for Facebook users, with auto-login suppressed.
                if (!LoggedUser.IsGuest)
                {
                    this.DoShowViewModel<AuthenticationViewModel>(new
                    {
                        login = LoggedUser.IsFacebookUser ? string.Empty : LoggedUser.User.Login,
                        supressAutoLogin = true
                    });
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// This is async void, so nothing awaits it; the catch is the only place a failure from
        /// GenerateReport gets logged.
        /// </summary>
        private async void DoGenerateReportCommand()
        {
            try
            {
                await DialogServiceExtensions.ShowPreloaderAsync(GenerateReport);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Subclasses supply the report work run under the preloader.
        /// </summary>
        protected abstract void GenerateReport();

        public virtual void Init(string daysCount = "")
        {
            // TryParse sets the field to 0 when parsing fails, so the default "" gives 0. Writing
            // the field directly raises no property change.
            int.TryParse(daysCount, out _inspectionDaysCount);
        }
    }
}
