using System.Collections.Generic;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    /// <summary>
    /// Analytics events through the Mixpanel service.
    /// </summary>
    public static class MixPanelExtensions
    {
        public static void TrackEvent(this string eventText, Dictionary<string, object> tags = null)
        {
            ContainerExtensions.Resolve<IMixPanelAnaliticService>().TrackEvent(eventText, tags);
        }

        public static void IdentifyCurrentUser(bool justRegistered)
        {
            var user = ContainerExtensions.Resolve<ILoggedUser>().User;
            ContainerExtensions.Resolve<IMixPanelAnaliticService>().IdentifyUser(user, justRegistered);
        }
    }
}
