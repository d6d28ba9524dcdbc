namespace TELLALIX.Mobile.Core.ViewModels
{
    #region Namespaces

    using System.Windows.Input;
    using Cirrious.MvvmCross.ViewModels;
    using ServiceLayer.PlatformSpecific;
    using Utility.Configuration;

    #endregion

    /// <summary>
    /// Send feedback viewModel
    /// </summary>
    public class SendFeedbackViewModel : BaseViewModel
    {
        private readonly IToolService _toolService;

        private readonly ICommand _sendCommand;

        private string _body = string.Empty;

        private string _subject = "need help";

        /// <summary>
        /// Initializes the send command
        /// </summary>
        /// <param name="toolService">Tool service, to send the mail</param>
        public SendFeedbackViewModel(IToolService toolService)
        {
            _toolService = toolService;
            _sendCommand = new MvxCommand(DoSendCommand);
        }

        /// <summary>
        /// Gets or sets the subject
        /// </summary>
        public string Subject
        {
            get
            {
                return _subject;
            }

            set
            {
                _subject = value;
            }
        }

        /// <summary>
        /// Gets to
        /// </summary>
        public string[] To
        {
            get
            {
                return Config.FeedbackEmails;
            }
        }

        /// <summary>
        /// Gets or sets body
        /// </summary>
        public string Body
        {
            get
            {
                return _body;
            }

            set
            {
                _body = value;
            }
        }

        /// <summary>
        /// Gets the command that sends the mail and closes the screen
        /// </summary>
        public ICommand SendCommand
        {
            get
            {
                return _sendCommand;
            }
        }

        /// <summary>
        /// Inits body and subject
        /// </summary>
        /// <param name="body">body parameter</param>
        /// <param name="subject">Subject parameter</param>
        public void Init(string body = "", string subject = "")
        {
            _body = body;
            _subject = string.IsNullOrWhiteSpace(subject) ? "need help" : subject;
        }

        private void DoSendCommand()
        {
            _toolService.SendEmail(To, Subject, Body);
            DoCloseCommand();
        }
    }
}
