using System;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface ICrashlyticsLogger
    {
        /// <summary>
        /// Logs the exception.
        /// </summary>
        /// <param name="ex">The exception.</param>
        void LogException(Exception ex);
    }
}
