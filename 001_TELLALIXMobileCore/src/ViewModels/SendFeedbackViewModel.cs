namespace TELLALIX.Mobile.Core.ViewModels
{
    #region Namespaces

    using Utility.Configuration;

    #endregion

    /// <summary>
    /// Send feedback viewModel
    /// </summary>
    public class SendFeedbackViewModel : BaseViewModel
    {
        private string _body = string.Empty;

        private string _subject = "need help";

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
        /// Inits body and subject
        /// </summary>
        /// <param name="body">body parameter</param>
        /// <param name="subject">Subject parameter</param>
        public void Init(string body = "", string subject = "")
        {
            _body = body;
            _subject = string.IsNullOrWhiteSpace(subject) ? "need help" : subject;
        }
    }
}
