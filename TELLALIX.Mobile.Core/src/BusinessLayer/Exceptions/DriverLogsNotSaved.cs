/*
 * Exception with a parameterless constructor that sets a fixed message.
 */
using System;

namespace TELLALIX.Mobile.Core.BusinessLayer.Exceptions
{
    public class DriverLogsNotSaved : Exception
    {
        public DriverLogsNotSaved() : base("Driver logs were not saved")
        {
        }
    }
}
