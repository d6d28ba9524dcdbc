/*
 * Analytics contract: identify a user, noting a fresh registration, and track named events with
 * optional property tags.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface IMixPanelAnaliticService
    {
        void IdentifyUser(User user, bool justRegistered);

        void TrackEvent(string eventText, Dictionary<string, object> tags = null);
    }

}
