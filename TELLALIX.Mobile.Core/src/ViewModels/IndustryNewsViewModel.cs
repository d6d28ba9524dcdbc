using TELLALIX.Mobile.Core.ViewModels.Analytics;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// The industry news and tools page for the host to show.
    /// </summary>
    public class IndustryNewsViewModel : BaseViewModel, IAnalytical
    {
        public string Url
        {
            get { return Settings.IndustryNews; }
        }

        public string AnalyticEvent
        {
            get { return Utility.Strings.AnalyticEvent.IndustryNewsScreen; }
        }
    }
}
