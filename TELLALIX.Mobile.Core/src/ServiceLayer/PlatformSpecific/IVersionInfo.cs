/*
 * Holds the app version name; it is settable as well as readable.
 */
namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface IVersionInfo
    {
        string VersionName { get; set; }
    }
}
