/*
 * Exposes the current location and an event raised when the position changes.
 */
using System;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Geolocation;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public interface ICurrentLocation
    {
        event EventHandler<PositionEventArgs> CurrentPositionChanged;

        Location Location { get; set; }
    }
}
