/*
 * Edits the logged-in user's name, time zone, week start day and duty cycle rule, then saves them
 * to the local database and the server. The constructor seeds the bound properties from the logged
 * user and the time zone service. Save runs validation, then SaveProfile under a preloader.
 * SaveProfile writes a failure message into ValidationSummary, and the screen closes only when
 * that summary is still empty. Cancel closes the screen, and UpdateSignature opens the signature
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ViewModels.Analytics;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class LogSettingsViewModel : ValidatableViewModel, IAnalytical
    {
        private readonly ICommand _saveCommand;
        private readonly ICommand _cancelCommand;
        private readonly ICommand _updateSignature;
        private string _timeZoneId;
        private int _timeZone;
        private string _validationSummary = string.Empty;
        private readonly ILoggedUser _loggedUser;

        private readonly IUserDataAccess _dataAccess;
        private readonly IAuthorize _authorize;
       
        private int _weekBeginIndex;

        private string _firstName = string.Empty;
        private string _secondName = string.Empty;
        /// <summary>
        /// The order starts at Sunday, so index 0 is Sunday. WeekBeginIndex holds a position in
        /// this list, and SaveProfile turns it back into the day name.
        /// </summary>
        private List<string> _daysOfWeek = new List<string> { "Sunday","Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };

        public LogSettingsViewModel(ITimeZoneService timeZoneService, 
            ILoggedUser loggedUser, 
            IUserDataAccess dataAccess, 
            IAuthorize authorize)
        {
            _loggedUser = loggedUser;
            _dataAccess = dataAccess;
            _authorize = authorize;
          
            _saveCommand = new MvxCommand(DoSaveCommand);
            _cancelCommand = new MvxCommand(DoCancelCommand);
            _updateSignature = new MvxCommand(DoUpdateSignature);

            // TimeZoneId is not set here, so it stays null until the view sets it, and the time
            // zone rule in Validate fails until then.
            var offset = timeZoneService.GetTimeZoneOffset();

            TimeZone = offset;
            DutyCycleRuleId = _loggedUser.User.DutyCycleRuleId;
            // IndexOf is -1 when the stored WeekBegin is not one of the seven names.
            WeekBeginIndex = _daysOfWeek.IndexOf(_loggedUser.User.WeekBegin);
            FirstName = _loggedUser.User.FirstName;
            SecondName = _loggedUser.User.LastName;
        }

        public string AnalyticEvent
        {
            get { return "Log Settings Screen"; }
        }

        public int DutyCycleRuleId { get; set; }

        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public ICommand UpdateSignature
        {
            get { return _updateSignature; }
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {   
                _firstName = value;
                RaisePropertyChanged(() => FirstName);
            }
        }

        public string SecondName
        {
            get { return _secondName; }
            set
            {
                _secondName = value;
                RaisePropertyChanged(() => SecondName);
            }
        }

        public int TimeZone
        {
            get { return _timeZone; }
            set
            {
                _timeZone = value;
                RaisePropertyChanged(() => TimeZone);
            }
        }

        public string TimeZoneId
        {
            get { return _timeZoneId; }
            set
            {
                _timeZoneId = value;
                RaisePropertyChanged(() => TimeZoneId);
            }
        }

        public string ValidationSummary
        {
            get { return _validationSummary; }
            set
            {
                _validationSummary = value;
                RaisePropertyChanged(() => ValidationSummary);
            }
        }

        public int WeekBeginIndex
        {
            get { return _weekBeginIndex; }
            set
            {
                _weekBeginIndex = value;
                RaisePropertyChanged(() => WeekBeginIndex);
            }
        }

        private void DoSaveCommand()
        {
            // DoSaveProfile is passed to the base class's DoValidatableAction, which also handles
            // validation through Validate below.
            DoValidatableAction(DoSaveProfile);
        }

        private void DoCancelCommand()
        {
            DoCloseCommand();
        }

        private void DoUpdateSignature()
        {
            DoShowViewModel<SignatureViewModel>();
        }

        protected override void Validate()
        {
            // Each name gets two rules under the same key. Both are checked when the text is
            // empty. For example, "J" (length 1) fails only the length rule, while "Jo" (length 2)
            // passes both.
            UpdateError(_firstName.Length < 2 || _firstName.Length > 50, "FirstName", Utility.Strings.Validation.FirstNameLength);
            UpdateError(string.IsNullOrEmpty(_firstName), "FirstName", "First Name is required");

            UpdateError(_secondName.Length < 2 || _secondName.Length > 50, "SecondName", Utility.Strings.Validation.SecondNameLength);
            UpdateError(string.IsNullOrEmpty(_secondName), "SecondName", "Last Name is required");

            UpdateError(string.IsNullOrEmpty(_timeZoneId), "TimeZoneId", "Please choose a time zone");
        }
 
        private async void DoSaveProfile()
        {
            // The summary is cleared first, so the check after the preloader only sees errors from
            // this save.
            ValidationSummary = string.Empty;
            await DialogServiceExtensions.ShowPreloaderAsync(SaveProfile);
            if (string.IsNullOrEmpty(ValidationSummary))
                DoCloseCommand();
        }

        private void SaveProfile()
        {
            try
            {
                var userProfile = _loggedUser.User;
                userProfile.FirstName = FirstName;
                userProfile.LastName = SecondName;
                userProfile.TimeZoneId = TimeZoneId;

                // The stored record is loaded again by Id, and only the edited fields are copied
                // onto it, so its other stored fields stay as they were. Pass and AutoChangeStatus
                // come from the in-memory profile.
                var updatedUser = _dataAccess.Select(userProfile.Id);
                updatedUser.FirstName = userProfile.FirstName;
                updatedUser.LastName = userProfile.LastName;
                updatedUser.Pass = userProfile.Pass;
                updatedUser.TimeZoneId = userProfile.TimeZoneId;
                updatedUser.AutoChangeStatus = userProfile.AutoChangeStatus;

                // Zero means no rule was picked, so the stored value is kept. With DutyCycleRuleId
                // 0 and a stored 3, both objects get 3. With DutyCycleRuleId 5, both get 5.
                userProfile.DutyCycleRuleId = updatedUser.DutyCycleRuleId = DutyCycleRuleId == 0
                    ? updatedUser.DutyCycleRuleId : DutyCycleRuleId;

                // Maps the picker index back to a name, so index 1 gives "Monday".
                userProfile.WeekBegin = updatedUser.WeekBegin = _daysOfWeek[_weekBeginIndex];
                // The record is saved locally with NeedSync set before the server call. If
                // ChangeProfile returns false, the early return leaves the flag set on the stored
                // record.
                updatedUser.NeedSync = true;
                _dataAccess.Update(updatedUser, true);
                // The logged user is replaced by the stored record before the server call. The
                // older in-memory profile object is the one sent to ChangeProfile.
                _loggedUser.User = updatedUser;
                var serverResponse = _authorize.ChangeProfile(userProfile);

                if (!serverResponse)
                    return;

                // The flag is cleared and saved again only after the server accepts the change.
                updatedUser.NeedSync = false;
                _dataAccess.Update(updatedUser, true);
            }
            catch (Exception ex)
            {
                // Putting the message in ValidationSummary keeps the screen open, because
                // DoSaveProfile closes only when the summary is empty.
                ValidationSummary = string.Format("Sorry, some error occurred during changing user profile, try later\n{0}", ex.Message);
            }
        }
    }
}
