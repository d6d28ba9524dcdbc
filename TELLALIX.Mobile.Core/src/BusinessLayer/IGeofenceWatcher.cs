using System;
using TELLALIX.Mobile.Core.EventArguments;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    /// <summary>
    /// Manager that sits on top of location services and watches for when poi are entered or left
    /// 
    /// Responsibilities...
    ///  - signals to underlying location services when to turn on/off background location updates
    ///  - keeps track of which poi to shout about (ie those of interest to your current set of driver pois)
    ///  - keeps track of entered ones so it is able to produce entered/exited events
    ///  - emits appropriate events
    /// 
    /// </summary>
    public interface IGeofenceWatcher
    {
        event EventHandler<PoiEventArgs> PoiEntered;

        event EventHandler<PoiEventArgs> PoiExited;

        void Start();

        void Stop(bool unRegisterAll = false);

        void Register(int tripId, IEnumerable<TripStop> tripStops);
    }
}
