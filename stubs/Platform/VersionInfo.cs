// Stand-in for the Android app's package version (IVersionInfo): the version name given at the start.
namespace Stubs.Platform
{
    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class VersionInfo : IVersionInfo
    {
        /// <param name="versionName">The app's version name.</param>
        public VersionInfo(string versionName)
        {
            VersionName = versionName;
        }

        public string VersionName { get; set; }
    }
}
