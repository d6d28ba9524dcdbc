/*
 * Platform text-to-speech contract that reads the given text aloud.
 */
namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface ITextToSpeachService
    {
        void Speak(string text);
    }
}
