/*
 * Exception that carries a ReadytoConfirmLog in a settable property for whoever catches it.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.BusinessLayer.Exceptions
{
    public class CannotSignLogForCurrentDayException : Exception
    {
        public ReadytoConfirmLog ReadyToConfirmLog { get; set; }
    }
}
