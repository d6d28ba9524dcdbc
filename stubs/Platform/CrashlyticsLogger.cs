// Stand-in for the Android crash reporter (ICrashlyticsLogger): writes the exceptions it is given.
namespace Stubs.Platform
{
    using System;
    using System.IO;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class CrashlyticsLogger : ICrashlyticsLogger
    {
        private readonly TextWriter _output;

        /// <param name="output">Where the exceptions are written.</param>
        public CrashlyticsLogger(TextWriter output)
        {
            _output = output;
        }

        public void LogException(Exception ex)
        {
            _output.WriteLine($"[crash] {ex}");
        }
    }
}
