/*
 * Signals a failed sign-in, with a fixed message and the original failure kept as inner exception.
 */
using System;

namespace TELLALIX.Mobile.Core.BusinessLayer.Exceptions
{
    public class ErrorOnAuthorizationException : Exception
    {
        public ErrorOnAuthorizationException(Exception innerException) : base("Error on authorization", innerException)
        {

        }
    }
}
