// Stand-in for SharpRaven (the crash-reporting client): the service is not rebuilt;
// this plain client writes what it is given to the log (standard error).
namespace SharpRaven.Data
{
    using System;

    public enum ErrorLevel
    {
        Fatal,
        Error,
        Warning,
        Info,
        Debug
    }

    public class SentryMessage
    {
        public SentryMessage(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public static implicit operator SentryMessage(string message)
        {
            return message == null ? null : new SentryMessage(message);
        }

        public override string ToString()
        {
            return Message;
        }
    }
}

namespace SharpRaven
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SharpRaven.Data;

    public interface IRavenClient
    {
        string CaptureException(Exception exception, SentryMessage message = null, ErrorLevel level = ErrorLevel.Error,
            IDictionary<string, string> tags = null, object extra = null);

        string CaptureMessage(SentryMessage message, ErrorLevel level = ErrorLevel.Info,
            IDictionary<string, string> tags = null, object extra = null);
    }

    public class RavenClient : IRavenClient
    {
        private readonly System.IO.TextWriter _log;

        /// <summary>
        /// Takes a writer where SharpRaven's client takes a DSN, so nothing reaches Sentry. The
        /// extra argument is never written.
        /// </summary>
        public RavenClient(System.IO.TextWriter log = null)
        {
            _log = log ?? Console.Error;
        }

        public string CaptureException(Exception exception, SentryMessage message = null, ErrorLevel level = ErrorLevel.Error,
            IDictionary<string, string> tags = null, object extra = null)
        {
            return Write(level, (message == null ? "" : message + ": ") + exception, tags);
        }

        public string CaptureMessage(SentryMessage message, ErrorLevel level = ErrorLevel.Info,
            IDictionary<string, string> tags = null, object extra = null)
        {
            return Write(level, message?.ToString(), tags);
        }

        private string Write(ErrorLevel level, string text, IDictionary<string, string> tags)
        {
            // The id is made here, where SharpRaven returns the event id that Sentry gives back.
            var id = Guid.NewGuid().ToString("N");
            var tagText = tags == null ? "" : " [" + string.Join(", ", tags.Select(t => t.Key + "=" + t.Value)) + "]";
            _log.WriteLine($"[{level}] {id}{tagText} {text}");
            return id;
        }
    }
}
