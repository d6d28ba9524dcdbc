/*
 * Base for view models tied to one log date. Setting LogDate announces the date and its display
 * string, then runs the OnLogDateChanged hook that subclasses override and waits for it to finish.
 * Init takes the date from a passed string, or from the logged user's current date when the string
 * is empty. The edit-header command sends guests to registration and other users to the header
 * editor for the current log date.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public abstract class LogBaseViewModel : ValidatableViewModel
    {
        private readonly ICommand _showEditHeaderCommand;
        protected readonly ITimeZoneService TimeZoneService;
        /// <summary>
        /// Backing field of LogDate; subclasses can write it directly, which skips the
        /// notifications and the OnLogDateChanged hook.
        /// </summary>
        protected DateTime LogDateField;

        protected LogBaseViewModel(ITimeZoneService timeZoneService)
        {
            TimeZoneService = timeZoneService;
            _showEditHeaderCommand = new MvxCommand(DoShowEditHeaderCommandNoSign);
        }

        public ICommand ShowEditHeaderCommand
        {
            get { return _showEditHeaderCommand; }
        }

        public DateTime LogDate
        {
            get { return LogDateField; }
            protected set
            {
                LogDateField = value;
                RaisePropertyChanged(() => LogDate);
                RaisePropertyChanged(() => LogDateString);
                // The hook runs as a separate task, and the setter blocks on Wait until it ends,
                // so the hook's work is finished before the setter returns; exceptions from the
                // hook are logged inside the task and do not reach the caller.
                var t = Task.Factory.StartNew((() =>
                {
                    try
                    {
                        OnLogDateChanged();
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                }));
                t.Wait();
            }
        }

        public string LogDateString
        {
            // Config.CultureInfo supplies the day and month names: a short weekday, a short month
            // and a two-digit day.
            get { return LogDateField.ToString("ddd MMM dd", Config.CultureInfo); }
        }

        protected virtual void OnLogDateChanged()
        {
        }

        protected override void Validate() { }

        public virtual void Init(string logDate = "")
        {
            LogDate = GetInitDate(logDate);
        }

        protected DateTime GetInitDate(string logDate = "")
        {
            DateTime result;
            try
            {
                // A null or empty string gives the user's current date with the time stripped; any
                // other text is parsed with Config.CultureInfo, so it must follow that culture's
                // date format.
                result = string.IsNullOrEmpty(logDate) ? TimeZoneService.GetLoggedUserNow().Date : Convert.ToDateTime(logDate, Config.CultureInfo);
            }
            catch (Exception ex)
            {
                // Parse failures are logged and rethrown, so Init fails instead of falling back to
                // today.
                ex.Log();
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns the same value as the empty-string default in GetInitDate.
        /// </summary>
        protected DateTime GetUserDate()
        {
            return TimeZoneService.GetLoggedUserNow().Date;
        }

        private void DoShowEditHeaderCommandNoSign()
        {
            // The bound command never asks for immediate signing; only direct callers of
            // DoShowEditHeaderCommand can pass true.
            DoShowEditHeaderCommand(false);
        }

        public void DoShowEditHeaderCommand(bool signImmediately)
        {
            try
            {
                // The user is resolved from the container on each call instead of being injected.
                var user = ContainerExtensions.Resolve<ILoggedUser>();
                if (user.IsGuest)
                {
                    DoShowViewModel<GuestRegisterViewModel>();
                }
                else
                {
                    DoShowViewModel<LogHeaderEditViewModel>(new
                        {
                            logDate = LogDateField.ToString("MM/dd/yyyy", Config.CultureInfo),
                            signImmediately
                        });
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
