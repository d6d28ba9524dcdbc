/*
 * Exception with a parameterless constructor setting a fixed connectivity message.
 */
using System;

namespace TELLALIX.Mobile.Core.BusinessLayer.Exceptions
{
    public class InternetConnectionUnavailableException : Exception
    {
        public InternetConnectionUnavailableException() : base("Internet connection unavailable")
        {
        }
    }
}
