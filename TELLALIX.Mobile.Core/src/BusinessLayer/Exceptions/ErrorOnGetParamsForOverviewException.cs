/*
 * Signals that overview parameters could not be obtained, with a fixed message and the cause kept
 * as inner exception.
 */
using System;

namespace TELLALIX.Mobile.Core.BusinessLayer.Exceptions
{
    public class ErrorOnGetParamsForOverviewException : Exception
    {
        public ErrorOnGetParamsForOverviewException(Exception innerException) : base("Empty info for overview params. Some error occured on the server", innerException)
        {

        }
    }
}
