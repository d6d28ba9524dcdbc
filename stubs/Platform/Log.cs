// Stand-in for the Android app's log (ILog): writes each entry with its level and tag.
namespace Stubs.Platform
{
    using System;
    using System.IO;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
    using TELLALIX.Mobile.Core.Utility.Strings;

    public class Log : ILog
    {
        private readonly TextWriter _output;

        /// <param name="output">Where the entries are written.</param>
        public Log(TextWriter output)
        {
            _output = output;
        }

        public void Debug(string message, string tag = LogTags.Application)
        {
            Write("debug", tag, message);
        }

        public void Error(string message, string tag = LogTags.Application)
        {
            Write("error", tag, message);
        }

        public void Error(Exception exception, string tag = LogTags.Application)
        {
            Write("error", tag, exception.ToString());
        }

        public void Message(string message, string tag = LogTags.Application)
        {
            Write("info", tag, message);
        }

        private void Write(string level, string tag, string message)
        {
            _output.WriteLine($"[{level}] {tag}: {message}");
        }
    }
}
