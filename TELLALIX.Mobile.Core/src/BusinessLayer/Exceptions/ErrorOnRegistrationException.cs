/*
 * Signals a failed registration; its Message is copied from the inner exception, so that text
 * reaches the caller.
 */
using System;

namespace TELLALIX.Mobile.Core.BusinessLayer.Exceptions
{
    public class ErrorOnRegistrationException : Exception
    {
        public ErrorOnRegistrationException(Exception innerException) : base(innerException.Message, innerException) {}
    }
}
