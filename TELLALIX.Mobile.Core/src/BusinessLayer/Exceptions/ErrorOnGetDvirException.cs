/*
 * Signals that DVIR data could not be fetched, with a fixed message and the underlying failure
 * kept as inner exception.
 */
using System;

namespace TELLALIX.Mobile.Core.BusinessLayer.Exceptions
{
    public class ErrorOnGetDvirException : Exception
    {
        public ErrorOnGetDvirException(Exception innerException) : base("Empty info about DVIR. Some error occured on the server", innerException)
        {

        }
    }
}
