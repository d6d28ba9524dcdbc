/*
 * Upgrades the guest account to a registered one. The base class trims and validates the fields
 * through TrimStrings and Validate before running DoRegister. DoRegister checks the connection,
 * calls CompleteGuestRegistration under a preloader, and reports the outcome in ValidationSummary.
 * Success records an analytics event and closes the screen.
 */
using System;
using System.Windows.Input;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Utility;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.Utility.Strings;
using TELLALIX.Mobile.Core.ViewModels.Analytics;
using Cirrious.MvvmCross.ViewModels;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// Turns the guest account into a registered one: the guest chooses an email and a password.
    /// </summary>
    public class GuestRegisterViewModel : ValidatableViewModel, IAnalytical
    {
        /// <summary>
        /// The password check below rejects only this plain space character. Tabs and other
        /// whitespace are not looked for.
        /// </summary>
        private const string WhiteSpace = " ";

        private readonly ISecurity _security;
        private readonly ICommand _registerCommand;

        private string _email = string.Empty;
        private string _password = string.Empty;
        private string _validationSummary = string.Empty;

        public GuestRegisterViewModel(ISecurity security)
        {
            _security = security;
            _registerCommand = new MvxCommand(DoRegisterCommand);
        }

        public string AnalyticEvent
        {
            get { return Utility.Strings.AnalyticEvent.GuestRegistrationScreen; }
        }

        [UsedImplicitly]
        public ICommand RegisterCommand
        {
            get { return _registerCommand; }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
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

        /// <summary>
        /// Trim calls on the current values, so a null Email or Password set through the setters
        /// would throw here.
        /// </summary>
        protected override void TrimStrings()
        {
            Email = Email.Trim();
            Password = Password.Trim();
        }

        /// <summary>
        /// All four checks run each time. The length limits are inclusive, so 6 and 32 characters
        /// pass while 5 and 33 fail. Email and password errors go to separate properties.
        /// </summary>
        protected override void Validate()
        {
            UpdateError(!RegExpression.Email.Match(Email).Success, ValidationProperty.Email, "Please enter a valid Email address");
            UpdateError(Password.Length < 6, ValidationProperty.Password, Validation.PasswordToShort);
            UpdateError(Password.Length > 32, ValidationProperty.Password, Validation.PasswordToLong);
            UpdateError(Password.IndexOf(WhiteSpace, StringComparison.Ordinal) != -1, ValidationProperty.Password, "Password can not contain spaces");
        }

        private void DoRegisterCommand()
        {
            DoValidatableAction(DoRegister);
        }

        private async void DoRegister()
        {
            try
            {
                // Clears the previous result before each try, so an old message does not stay on
                // screen.
                ValidationSummary = string.Empty;
                if (!await IsInternetConnectionAvailableAsync())
                {
                    ValidationSummary = Message.CannotSignUpNow;
                    return;
                }

                var registered = await DialogServiceExtensions.ShowPreloaderAsync(
                    () => _security.CompleteGuestRegistration(Email, Password));
                // The result has three states. true means registered and closes the screen. null
                // means the email was refused. false means the generic sign-up failure.
                if (registered == true)
                {
                    MixPanelExtensions.TrackEvent(Utility.Strings.AnalyticEvent.GuestRegistrationCompleted);
                    DoCloseCommand();
                    return;
                }
                ValidationSummary = registered == null
                    ? "This email can't be registered, please try another one."
                    : Message.CannotSignUpNow;
            }
            catch (Exception ex)
            {
                ex.Log();
                // The exception text is inserted into the registration error template.
                ValidationSummary = string.Format(Message.ExceptionOccuredDuringRegistration, ex.Message);
            }
        }
    }
}
