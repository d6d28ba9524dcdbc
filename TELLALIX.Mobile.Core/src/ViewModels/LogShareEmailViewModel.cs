/*
 * Holds an email subject and link passed in through Init, sends them through the platform tool
 * service, and then closes the screen.
 */
using System.Windows.Input;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class LogShareEmailViewModel: BaseViewModel
    {
        private readonly IToolService _toolService;
        private readonly ICommand _sendCommand;

        public LogShareEmailViewModel(IToolService toolService)
        {
            _toolService = toolService;
            _sendCommand = new MvxCommand(DoSendCommand);
        }

        /// <summary>
        /// Both values are optional and default to empty strings. Subject and Link only read them
        /// back.
        /// </summary>
        public void Init(string subject = "", string link = "")
        {
            _subject = subject;
            _link = link;
        }

        private string _subject;
        public string Subject { get { return _subject; } }

        private string _link;
        public string Link { get { return _link; } }

        public ICommand SendCommand { get { return _sendCommand; } }

        private void DoSendCommand()
        {
            // Passes an empty recipient array along with the subject and link, then closes without
            // checking the result.
            _toolService.SendEmail(new string[0], _subject, _link);
            DoCloseCommand();
        }
    }
}
