/*
 * Fetches trip orders from the web service and reads trips, stops and points of interest from the
 * local database. GetTrip builds a request from the driver, trip id and token, maps the response
 * into a TripOrder DTO and wraps any failure in one exception type. The local queries find the
 * in-progress trip, the trips whose pickups fall in the current week, a trip's stops, and a
 * one-line origin-to-destination summary built from the first pickup and first drop. The current
 * week is computed from the logged-in user's WeekBegin setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Convertor;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    /// <summary>
    /// Web functionality for loads.
    /// </summary>
    [UsedImplicitly]
    public class TripOrderService : ITripOrderService
    {
        /// <summary>
        /// Provides the operations for trip orders
        /// </summary>
        private readonly ITripOrderContract _tripOrderContract;

  
        /// <summary>
        /// The trip data access for trips
        /// </summary>
        private readonly ITripDataAccess _tripDataAccess;

        /// <summary>
        /// The trip stop data access for trip stops
        /// </summary>
        private readonly ITripStopDataAccess _tripStopDataAccess;

        /// <summary>
        /// The poi data access for trip pois
        /// </summary>
        private readonly IPoiDataAccess _poiDataAccess;

        /// <summary>
        /// The logged in users access info
        /// </summary>
        private readonly ILoggedUser _loggedUser;


        /// <summary>
        /// Constructor that takes the trip order contract, data accesses and logged in user
        /// </summary>
        public TripOrderService(ITripOrderContract tripOrderContract, ITripDataAccess tripDataAccess, ITripStopDataAccess tripStopDataAccess, IPoiDataAccess poiDataAccess, ILoggedUser loggedUser)
        {
            _tripOrderContract = tripOrderContract;
            _tripDataAccess = tripDataAccess;
            _tripStopDataAccess = tripStopDataAccess;
            _poiDataAccess = poiDataAccess;
            _loggedUser = loggedUser;
        }

        /// <summary>
        /// Provides the trip order from the tellalix web service
        /// </summary>
        public Entities.DTO.TripOrder GetTrip(int driverId, int tripId, string token)
        {
            // Any exception thrown in the try, including from the call, the weight parse or the
            // stop conversion, reaches callers as ErrorOnTripOrderLoadException built from the
            // original exception.
            try
            {
                var request = new AccessLayer.WebService.DataContracts.Requests.TripOrder
                    {
                        DriverId = driverId,
                        TripOrderId = tripId,
                        Token = token
                    };
                var response = _tripOrderContract.GetTripOrder(request);
                // TotalWeight arrives as a string; empty or null becomes a null weight, otherwise
                // it is parsed with invariant culture, so "1234.5" gives 1234.5 whatever the
                // device locale.
                var weightString = response.TotalWeight;
                // DriverId is taken from the argument rather than from the response.
                var tripEntity = new Entities.DTO.TripOrder
                    {
                        Broker = response.Broker,
                        CoDriver = response.CoDriver,
                        CompanyId = response.CompanyId,
                        CompanyName = response.CompanyName,
                        Created = response.Created,
                        CreatedBy = response.CreatedBy,
                        Destination = response.Destination,
                        DriverId = driverId,
                        EquipmentTypeId = response.EquipmentTypeId,
                        Id = response.Id,
                        LoadNumber = response.LoadNumber,
                        Manager = Converters.ConvertResponceUserToDbUser(response.Manager),
                        ManagerId = response.ManagerId,
                        Modified = response.Modified,
                        ModifiedBy = response.ModifiedBy,
                        Notes = response.Notes,
                        Origin = response.Origin,
                        Shipper = response.Shipper,
                        OdometerStart = response.OdometerStart,
                        ThirdPartyCompanyId = response.ThirdPartyCompanyId,
                        ThirdPartyCompanyName = response.ThirdPartyCompany,
                        ThirdPartyManagerId = response.ThirdPartyManagerId,
                        ThirdPartyManagerName = response.ThirdPartyManager,
                        TotalWeight = string.IsNullOrEmpty(weightString) ? (float?)null : float.Parse(weightString, System.Globalization.CultureInfo.InvariantCulture),
                        TrailerId = response.TrailerId,
                        TripStatus = response.TripStatus,


                        TripStops = response.TripStops.Select(Converters.ConvertResponceTripStopToTripStop).ToList(),
                        VechicleId = response.VehicleId
                    };
                return tripEntity;
            }
            catch(Exception ex)
            {
                throw new ErrorOnTripOrderLoadException(ex);
            }
        }

        public IList<Entities.DTO.TripOrder> GetTripsForCurrentWeek()
        {
            //Let's find the first day of this week
            DateTime beginningOfThisWeek = FindBeginningOfThisWeek();
            // The window is half-open: from the week's first day at 00:00 up to, but not
            // including, the same time seven days later.
            DateTime endOfThisWeek = beginningOfThisWeek.AddDays(7);

            // Only pickup stops count, so a trip is in this week when any of its pickups arrives
            // in the window; Distinct keeps each trip id once even when a trip has several such
            // pickups.
            IEnumerable<int> tripIdsForThisWeek = _tripStopDataAccess.SelectWhere(x => x.StopType == (int)Entities.Enums.TripStopType.Pickup && x.Arrival >= beginningOfThisWeek && x.Arrival < endOfThisWeek).Select(s => s.TripId).Distinct();
           
            
            return _tripDataAccess.SelectWhere(x => tripIdsForThisWeek.Contains(x.Id)).Select(t => t.ToDto()).ToList();
        }

        /// <summary>
        /// Walks back one day at a time from the current UTC date until the day's name matches
        /// WeekBegin, then drops the time; e.g. on a Wednesday with WeekBegin "Monday" it steps
        /// back two days. Today itself is returned when it is the week's first day.
        /// </summary>
        private DateTime FindBeginningOfThisWeek()
        {
            DateTime currentDate = DateTime.UtcNow; // get current date
            while (currentDate.DayOfWeek.ToString() != _loggedUser.User.WeekBegin)
                currentDate = currentDate.AddDays(-1);
            return currentDate.Date;
        }

        public Entities.DTO.TripOrder GetCurrentTrip()
        {
            // Returns the first in-progress trip, or null when no trip is in progress.
            return _tripDataAccess.SelectWhere(x => x.TripStatus == Entities.Enums.TripOrderStatus.InProgress).Select(x => x.ToDto()).FirstOrDefault();
        }

        public string GetSummary(int tripId)
        {
            // Stops are ordered by arrival so the first pickup and first drop found are the
            // earliest of each; with fewer than two stops both ends cannot exist, so an empty
            // string is returned.
            List<Entities.DTO.TripStop> stopList = GetStopsForTrip(tripId).OrderBy(x => x.Arrival).ToList();
            if (stopList.Count < 2) return "";
            var begin = stopList.FirstOrDefault(x => x.StopType == (int)Entities.Enums.TripStopType.Pickup);
            var end = stopList.FirstOrDefault(x => x.StopType == (int)Entities.Enums.TripStopType.Drop);
            if (begin == null || end == null) return "";
            var dbBegin = _poiDataAccess.Select(begin.PoiId);
            var dbEnd = _poiDataAccess.Select(end.PoiId);
            // A missing stop or point of interest gives an empty string; otherwise the result has
            // the form "City, St - City, St" using PoiCity and PoiSt of the pickup and then the
            // drop.
            if (dbBegin == null || dbEnd == null) return "";
            return string.Format("{0}, {1} - {2}, {3}", dbBegin.PoiCity, dbBegin.PoiSt, dbEnd.PoiCity, dbEnd.PoiSt);
        }

        public IList<Entities.DTO.TripStop> GetStopsForTrip(int tripId)
        {
            return _tripStopDataAccess.SelectWhere(x => x.TripId == tripId).Select(s => s.ToDto()).ToList();
        }
    }


}
