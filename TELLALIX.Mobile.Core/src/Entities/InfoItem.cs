/*
 * One title/value entry tied to an AtlasLocation, with flags for how it is shown and what it
 * offers: buttons, title only, value only, directions, show on map, and a value that is a web
 * address or an email. The constructor sets every property, and all of them stay settable
 * afterward.
 */
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.Entities
{
    public class InfoItem
    {
        /// <summary>
        /// The seven bool arguments are positional, so their order must match: buttons, only title,
        /// only value, directions, show on map, web, email.
        /// </summary>
        public InfoItem(string title, string infoValue, AtlasLocation location, bool isButtonsAvialable,
            bool isOnlyTitle, bool isOnlyValue, bool isDirections, bool isShowOnMap, bool isValueWeb, bool isValueEmail)
        {
            Title = title;
            InfoValue = infoValue;
            Location = location;
            IsButtonsAvialable = isButtonsAvialable;
            IsOnlyTitle = isOnlyTitle;
            IsOnlyValue = isOnlyValue;
            IsDirections = isDirections;
            IsShowOnMap = isShowOnMap;
            IsValueWeb = isValueWeb;
            IsValueEmail = isValueEmail;
        }

        public string Title { get; set; }

        public string InfoValue { get; set; }

        public bool IsButtonsAvialable { get; set; }

        public AtlasLocation Location { get; set; }

        public bool IsOnlyTitle { get; set; }

        public bool IsOnlyValue { get; set; }

        public bool IsDirections { get; set; }

        public bool IsShowOnMap { get; set; }

        public bool IsValueWeb { get; set; }

        public bool IsValueEmail { get; set; }
    }
}
