/*
 * Backs the log-signing screen for one log date, which it hands to LogBaseViewModel. Navigation
 * must arrive with a SignLogData, because the string Init is sealed and empty. Init(SignLogData)
 * sets the date and the signed flag, and when the log is already signed it also sets the
 * confirmation data to show. Signing calls ILogSigning.Sign and then opens a new SignLogViewModel
 * with the result, so the signed state appears in a fresh instance rather than in this one. Other
 * commands open the signature and guest registration screens.
 */
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class SignLogViewModel : LogBaseViewModel
    {
        private readonly ILogSigning _logSigning;
        private readonly ICommand _showSignatureCommand;
        private readonly ICommand _signLogCommand;
        private readonly ICommand _completeRegistrationCommand;
        /// <summary>
        /// Copied from SignLogData, passed into each Sign call and carried on to the next instance;
        /// its setter raises no property change.
        /// </summary>
        private bool _isSigned;
        /// <summary>
        /// Stays null unless Init receives data marked AlreadySigned.
        /// </summary>
        private ReadytoConfirmLog _signedLogData;

        public SignLogViewModel(ILogSigning logSigning, ITimeZoneService timeZoneService)
            : base(timeZoneService)
        {
            _logSigning = logSigning;
            _showSignatureCommand = new MvxCommand(DoShowSignatureCommand);
            _signLogCommand = new MvxCommand(DoSignLogCommand);
            _completeRegistrationCommand = new MvxCommand(DoCompleteRegistrationCommand);
        }

        private void DoCompleteRegistrationCommand()
        {
            DoShowViewModel<GuestRegisterViewModel>();
        }

        public ICommand ShowSignatureCommand
        {
            get { return _showSignatureCommand; }
        }

        public ICommand SignLogCommand
        {
            get { return _signLogCommand; }
        }

        public ICommand CompleteRegistrationCommand
        {
            get { return _completeRegistrationCommand; }
        }

        public ReadytoConfirmLog SignedLogData
        {
            get { return _signedLogData; }
        }

        public bool IsSigned
        {
            get { return _isSigned; }
            set { _isSigned = value; }
        }

        /// <summary>
        /// Sealed and empty, so a plain string parameter cannot set the date; only
        /// Init(SignLogData) does.
        /// </summary>
        public sealed override void Init(string logDate = "")
        {
        }

        public void Init(SignLogData signedLogData)
        {
            // base.Init receives the date text that DoSignLogCommand formatted on the previous
            // instance.
            base.Init(signedLogData.LogDate);
            _isSigned = signedLogData.IsSigned;

            if (signedLogData.AlreadySigned)
                _signedLogData = new ReadytoConfirmLog
                {
                    Confirmed = signedLogData.Confirmed,
                    Header = signedLogData.Header,
                    Signature = signedLogData.Signature,
                    IsRegisteredUser = signedLogData.IsRegisteredUser
                };
            else
            {
                _signedLogData = null;
            }
        }

        private void DoShowSignatureCommand()
        {
            DoShowViewModel<SignatureViewModel>();
        }

        private void DoSignLogCommand()
        {
            ReadytoConfirmLog logData;
            try
            {
                // Sign may throw CannotSignLogForCurrentDayException for the current day. That
                // exception still carries confirm data, so after the alert the flow continues with
                // it.
                logData = _logSigning.Sign(LogDateField, _isSigned);
            }
            catch (CannotSignLogForCurrentDayException ex)
            {
                DialogServiceExtensions.ShowAlertWithOkBtn("Cannot sign log for current day.");
                logData = ex.ReadyToConfirmLog;
            }

            var signLogData = new SignLogData
            {
                AlreadySigned = true,
                Confirmed = logData.Confirmed,
                Header = logData.Header,
                IsRegisteredUser = logData.IsRegisteredUser,
                Signature = logData.Signature,
                IsSigned = _isSigned,
                LogDate = LogDateField.ToString("MM/dd/yyyy", Config.CultureInfo)
            };

            // A new instance of this same screen, with AlreadySigned set, displays the signed
            // result.
            DoShowViewModel<SignLogViewModel>(signLogData);
        }

        public void ShowRegisterViewModel()
        {
            DoShowViewModel<GuestRegisterViewModel>();
        }
    }
}
