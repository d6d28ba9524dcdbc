namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    using System;
    using System.Collections.Generic;

    using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations.Exceptions;
    using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
    using TELLALIX.Mobile.Core.Utility.Configuration;

    using SharpRaven;
    using SharpRaven.Data;

    /// <summary>
    /// Provides error logging functionality.
    /// </summary>
    public class ErrorLogger : IErrorLogger
    {
        #region Fields

        /// <summary>
        /// The raven client.
        /// </summary>
        private readonly IRavenClient _ravenClient;

        /// <summary>
        /// The Crashlytics logger.
        /// </summary>
        private readonly ICrashlyticsLogger _crashlyticsLogger;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorLogger"/> class.
        /// </summary>
        /// <param name="ravenClient">The Raven client.</param>
        /// <param name="crashlyticsLogger">The Crashlytics logger.</param>
        public ErrorLogger(IRavenClient ravenClient, ICrashlyticsLogger crashlyticsLogger)
        {
            this._ravenClient = ravenClient;
            this._crashlyticsLogger = crashlyticsLogger;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Logs the error.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <param name="tags">The tags.</param>
        /// <param name="message">The message.</param>
        public void LogError(Exception ex, Dictionary<string, string> tags = null, string message = null)
        {
            if (!Config.RemoteLogging)
            {
                return;
            }

            if (!this.ShouldLogError(ex))
            {
                return;
            }

            this._ravenClient.CaptureException(ex, message == null ? null : new SentryMessage(message), tags: tags);
            this._crashlyticsLogger.LogException(ex);
        }

        /// <summary>
        /// Determines whether error should be logged.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns>True if error should be logged, false otherwise.</returns>
        private bool ShouldLogError(Exception ex)
        {
            var internetException = ex as HttpStatusResponseNotOkException;
            if (internetException != null && internetException.StatusCode == 0)
            {
                return false;
            }

            if (ex is InternetConnectionUnavailableException)
            {
                return false;
            }

            string exstring = ex.ToString();
            if (exstring.Contains("Incorrect login or password or you are not a driver")
                || exstring.Contains("A task was canceled")
                || exstring.Contains("Thread was being aborted")
                || exstring.Contains("Network is unreachable")
                || exstring.Contains("ConnectFailure")
                || exstring.Contains("Connection timed out")
                || exstring.Contains("EndWrite failure")
                || exstring.Contains("Connection reset by peer")
                || exstring.Contains("NameResolutionFailure")
                || exstring.Contains("SendFailure")
                || exstring.Contains("User with this Login"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Logs the information.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="tags">The tags.</param>
        public void LogInfo(string message, Dictionary<string, string> tags = null)
        {
            if (!Config.RemoteLogging)
            {
                return;
            }

            this._ravenClient.CaptureMessage(message, ErrorLevel.Info, tags: tags);
        }
        #endregion
    }
}
