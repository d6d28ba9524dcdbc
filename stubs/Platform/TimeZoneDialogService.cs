// Stand-in for the Android app's time zone picker (ITimeZoneDialogService): asks for a time zone id (such as
// US/Eastern) until one is known to this machine; an empty line or the end of input picks none.
namespace Stubs.Platform
{
    using System;
    using System.IO;

    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class TimeZoneDialogService : ITimeZoneDialogService
    {
        private readonly TextReader _input;
        private readonly TextWriter _output;

        /// <param name="input">Where the chosen time zone is read.</param>
        /// <param name="output">Where the question is written.</param>
        public TimeZoneDialogService(TextReader input, TextWriter output)
        {
            _input = input;
            _output = output;
        }

        public string ShowTimeZoneDialogAsync(OKPressedWithParam pressed)
        {
            lock (_input)
            {
                while (true)
                {
                    _output.WriteLine("[Time zone] Type your home terminal time zone (such as US/Eastern):");
                    var answer = _input.ReadLine()?.Trim();
                    if (string.IsNullOrEmpty(answer))
                    {
                        return null;
                    }
                    TimeZoneInfo timeZone;
                    if (TimeZoneInfo.TryFindSystemTimeZoneById(answer, out timeZone))
                    {
                        pressed?.Invoke(answer);
                        return answer;
                    }
                }
            }
        }
    }
}
