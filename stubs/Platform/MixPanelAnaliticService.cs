// Stand-in for the Android analytics binding (IMixPanelAnaliticService): writes the identified user and the events.
namespace Stubs.Platform
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using TELLALIX.Mobile.Core.Entities.DB;
    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class MixPanelAnaliticService : IMixPanelAnaliticService
    {
        private readonly TextWriter _output;

        /// <param name="output">Where the analytics are written.</param>
        public MixPanelAnaliticService(TextWriter output)
        {
            _output = output;
        }

        public void IdentifyUser(User user, bool justRegistered)
        {
            _output.WriteLine($"[analytics] user {user.Id} {user.Login}{(justRegistered ? " (just registered)" : "")}");
        }

        public void TrackEvent(string eventText, Dictionary<string, object> tags = null)
        {
            var details = tags == null ? "" : " " + string.Join(", ", tags.Select(tag => $"{tag.Key}={tag.Value}"));
            _output.WriteLine($"[analytics] {eventText}{details}");
        }
    }
}
