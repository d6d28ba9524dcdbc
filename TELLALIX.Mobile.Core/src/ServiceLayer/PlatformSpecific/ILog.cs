/*
 * Logging contract with four calls; each tag defaults to LogTags.Application, and because defaults
 * are compiled into call sites, changing that constant needs callers rebuilt.
 */
namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface ILog
    {
        void Debug(string message, string tag = TELLALIX.Mobile.Core.Utility.Strings.LogTags.Application);
        void Error(string message, string tag = TELLALIX.Mobile.Core.Utility.Strings.LogTags.Application);
        void Error(System.Exception exception, string tag = TELLALIX.Mobile.Core.Utility.Strings.LogTags.Application);
        void Message(string message, string tag = TELLALIX.Mobile.Core.Utility.Strings.LogTags.Application);
    }
}
