/*
 * Event data holding one DriverStatus, set in the constructor and readable only through its
 * property.
 */
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.EventArguments;

namespace TELLALIX.Mobile.Core.BusinessLayer.Events
{
    public class DriverStatusChangedEventArgs : BaseEventArgs
    {
        readonly DriverStatus _driverStatus;

        public DriverStatusChangedEventArgs(DriverStatus driverStatus)
        {
            _driverStatus = driverStatus;
        }

        public DriverStatus DriverStatus { get { return _driverStatus; } }
    }
}
