using System;
using TELLALIX.Mobile.Core.BusinessLayer.Events;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public interface ILoggedUser
    {
        event EventHandler<DriverStatusChangedEventArgs> DriverStatusChanged;

        User User { get; set; }

        DriverStatus DriverStatus { get; set; }

        DutyCycle DutyCycle { get; set; }

        /// <summary>
        /// Specifies if the logged user is a facebook user.
        /// </summary>
        /// <value>Value of the flag. True indicates a user has logged in with facebook. Otherwise, false value.</value>
        bool IsFacebookUser { get; set; }

        /// <summary>
        /// Specifies if the logged user is guest.
        /// </summary>
        /// <value>Value of the flag. True indicates a user has logged in as guest. Otherwise, false value.</value>
        bool IsGuest { get;  }

        void ChangeStatus(ChangeDriverStatusData changeDriverStatusData);

        void ChangeStatus(DriverStatus driverStatus, Entities.DTO.Location location);
    }
}
