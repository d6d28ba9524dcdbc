namespace TELLALIX.Mobile.Core.ViewModels
{
    public class LogShareEmailViewModel: BaseViewModel
    {
        public void Init(string subject = "", string link = "")
        {
            _subject = subject;
            _link = link;
        }

        private string _subject;
        public string Subject { get { return _subject; } }

        private string _link;
        public string Link { get { return _link; } }
    }
}
