/*
 * Changes the driver's duty status with a note, city, state, location and an optional UTC time.
 */
using System;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.DataLayer
{
    public interface IDriverDataLayer
    {
        bool ChangeStatus(DriverStatus driverStatus, string note, string city, string state, Entities.DTO.Location location, DateTime? statusTimeUtc);
    }
}
