/*
 * Exposes the support page address from Settings.SupportUrl to the view and names the screen for
 * analytics.
 */
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ViewModels.Analytics;

namespace TELLALIX.Mobile.Core.ViewModels
{
    public class SupportViewModel : BaseViewModel, IAnalytical
    {
       public string Url {
            get { return Settings.SupportUrl; }
        }

        public string AnalyticEvent {
            get { return "Support Screen"; }
        }
    }
}
