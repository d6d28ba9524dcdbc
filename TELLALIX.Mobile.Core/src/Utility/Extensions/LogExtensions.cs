using System;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Strings;

namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    /// <summary>
    /// Writes messages to the platform log and reports errors to the error logger.
    /// A missing logger never breaks the caller.
    /// </summary>
    public static class LogExtensions
    {
        public static void Log(this Exception exception)
        {
            Error(exception, null);
        }

        public static void LogWithContext(this Exception exception, string context)
        {
            Error(exception, context);
        }

        public static void Debug(this string message, string tag = LogTags.Application)
        {
            ILog log;
            if (Mvx.TryResolve(out log))
            {
                log.Debug(message, tag);
            }
        }

        public static void Message(this string message, string tag = LogTags.Application)
        {
            ILog log;
            if (Mvx.TryResolve(out log))
            {
                log.Message(message, tag);
            }
        }

        public static void Error(this string message, string tag = LogTags.Application)
        {
            ILog log;
            if (Mvx.TryResolve(out log))
            {
                log.Error(message, tag);
            }
        }

        private static void Error(Exception exception, string context)
        {
            try
            {
                ILog log;
                if (Mvx.TryResolve(out log))
                {
                    if (context != null)
                    {
                        log.Error(context);
                    }
                    log.Error(exception);
                }

                IErrorLogger errorLogger;
                if (Mvx.TryResolve(out errorLogger))
                {
                    errorLogger.LogError(exception, message: context);
                }
            }
            catch (Exception)
            {
                // logging must not fail the code that reports an error
            }
        }
    }
}
