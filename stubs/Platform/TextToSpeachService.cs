// Stand-in for the Android app's text-to-speech (ITextToSpeachService): writes out what would be spoken.
namespace Stubs.Platform
{
    using System.IO;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class TextToSpeachService : ITextToSpeachService
    {
        private readonly TextWriter _output;

        /// <param name="output">Where the spoken text is written.</param>
        public TextToSpeachService(TextWriter output)
        {
            _output = output;
        }

        public void Speak(string text)
        {
            _output.WriteLine($"[speech] {text}");
        }
    }
}
