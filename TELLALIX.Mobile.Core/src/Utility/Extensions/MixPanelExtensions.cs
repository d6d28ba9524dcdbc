/*
 * Sends analytics calls to the Mixpanel service, looked up in the Mvx container on each call. It
 * records an event name, given as a string extension, with optional tags, and identifies the
 * signed-in user together with a just-registered flag.
 */
using System.Collections.Generic;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    /// <summary>
    /// Analytics events through the Mixpanel service; without one, nothing is tracked.
    /// </summary>
    public static class MixPanelExtensions
    {
        /// <summary>
        /// When no tags are given, tags stays null and is handed on unchanged.
        /// </summary>
        public static void TrackEvent(this string eventText, Dictionary<string, object> tags = null)
        {
            IMixPanelAnaliticService mixPanel;
            if (Mvx.TryResolve(out mixPanel))
            {
                mixPanel.TrackEvent(eventText, tags);
            }
        }

        public static void IdentifyCurrentUser(bool justRegistered)
        {
            IMixPanelAnaliticService mixPanel;
            if (Mvx.TryResolve(out mixPanel))
            {
                mixPanel.IdentifyUser(ContainerExtensions.Resolve<ILoggedUser>().User, justRegistered);
            }
        }
    }
}
