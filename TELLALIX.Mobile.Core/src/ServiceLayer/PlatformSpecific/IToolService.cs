/*
 * Device utilities: connectivity checks with a change event, email, links, dialing and external
 * map display.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{

    public interface IToolService
    {
        /// <summary>
        /// Raised on connectivity changes; use it to react instead of polling IsInternetAvailable.
        /// </summary>
        event EventHandler<InternetConnectionChangedEventArgs> InternetConnectionChanged;

        System.Threading.Tasks.Task<bool> IsInternetAvailableAsync();
        bool IsInternetAvailable();

        /// <summary>
        /// The body defaults to an empty string, so an email can be sent with only a subject.
        /// </summary>
        void SendEmail(string[] to, string subject, string body = "");

        void GoToLink(string link);

        void Dial(string number);

        void DrawPathOnExternalMap(Location start, Location destination);

        void ShowOnExternalMap(Location location, MapType mapType = MapType.Normal);

        bool IsEmailAddress(string email);
    }
}
