/*
 * Error and info logging; tags and message are optional and default to null.
 */
using System;
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface IErrorLogger
    {
        void LogError(Exception ex, Dictionary<string, string> tags = null, string message = null);
        void LogInfo(string message, Dictionary<string, string> tags = null);
    }
}
