namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// A web page for the host to show.
    /// </summary>
    public class WebViewModel : BaseViewModel
    {
        private string _url;

        public void Init(string url)
        {
            Url = url;
        }

        public string Url
        {
            get { return _url; }
            private set
            {
                _url = value;
                RaisePropertyChanged(() => Url);
            }
        }
    }
}
