/*
 * Signals that trips could not be loaded, with a fixed message and the cause kept as inner
 * exception.
 */
using System;

namespace TELLALIX.Mobile.Core.BusinessLayer.Exceptions
{
    public class ErrorOnTripOrderLoadException : Exception
    {
        public ErrorOnTripOrderLoadException(Exception innerException) : base("Error occured while loading trips", innerException)
        {
        }
    }
}
