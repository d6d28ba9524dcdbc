/*
 * Reads and stores a driver's trips through three data-access objects, one each for trips, trip
 * stops and POIs, and maps the database entities to DTOs. The list loaders read every stop and POI
 * once, then match them to each trip in memory to build "city, state" labels for origin and
 * destination. LoadTripById builds a full TripOrder with its stops and their POIs, and LoadCurTrip
 * reuses it for the driver's in-progress trip. SaveNewTrips converts incoming DTOs to entities,
 * drops duplicates within the batch and against stored rows, and inserts what remains.
 * LoadSaveNewTrips hands the whole job to the sync service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DB.Comparers;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.ServiceLayer.DataBase;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Poi = TELLALIX.Mobile.Core.Entities.DB.Poi;
using POI = TELLALIX.Mobile.Core.Entities.DTO.POI;
using TripItem = TELLALIX.Mobile.Core.Entities.DTO.TripItem;
using TripOrder = TELLALIX.Mobile.Core.Entities.DTO.TripOrder;
using TripOrderStatus = TELLALIX.Mobile.Core.Entities.Enums.TripOrderStatus;
using TripStop = TELLALIX.Mobile.Core.Entities.DTO.TripStop;
namespace TELLALIX.Mobile.Core.ServiceLayer.DataBase
{
    /// <summary>
    /// Stateless apart from the injected data-access objects and sync service, so each call reads
    /// the store afresh.
    /// </summary>
    public class TripService : DataBaseService, ITripService
    {
        private readonly IPoiDataAccess _poiDataAccess;
        private readonly ITripDataAccess _tripDataAccess;
        private readonly ITripStopDataAccess _tripStopDataAccess;

        private readonly ISyncService _syncService;

        public TripService(ITripDataAccess tripDataAccess,
            ITripStopDataAccess tripStopDataAccess,
            IPoiDataAccess poiDataAccess,
            ISyncService syncService)
        {
            _tripDataAccess = tripDataAccess;
            _tripStopDataAccess = tripStopDataAccess;
            _poiDataAccess = poiDataAccess;
            _syncService = syncService;
        }

        /// <summary>
        /// Keeps only Assigned, InProgress and Pending trips of this driver, sorted by higher
        /// status enum value first, then newest Created first. Position is the trip's index in that
        /// order, starting at 0.
        /// </summary>
        public List<TripItem> LoadFutureCurrentTripList(int driverId)
        {
            var result = new List<TripItem>();

            var trips = _tripDataAccess.SelectWhere(x =>
                (x.TripStatus == TripOrderStatus.Assigned || x.TripStatus == TripOrderStatus.InProgress || x.TripStatus == TripOrderStatus.Pending)
                && x.DriverId == driverId)
                .OrderByDescending(x => x.TripStatus)
                .ThenByDescending(x => x.Created)
                .ToArray();

            // All stops and POIs are loaded once here and filtered per trip in memory, instead of
            // querying per trip.
            var tripsStops = _tripStopDataAccess.SelectAll().ToArray();
            var pois = _poiDataAccess.SelectAll().ToArray();
            for (var i = 0; i < trips.Length; i++)
            {
                var trip = trips[i];
                var query = tripsStops.Where(x => x.TripId == trip.Id).ToArray();

                TripOrder tripDetail = null;
                // A trip with no PickUpDate is converted to a detail DTO with its stops and POIs,
                // and the DTO's PickUpDate is written back with Update. Once that value is
                // non-null, later calls skip this branch; if it is still null, the work repeats on
                // every call.
                if (!trip.PickUpDate.HasValue)
                {
                    tripDetail = TripDetailConvertor.ToDto(trip);
                    tripDetail.TripStops = query.Select(x => TripDetailConvertor.ToDto(x)).ToList();
                    foreach (var stop in tripDetail.TripStops)
                    {
                        var poi = _poiDataAccess.Select(stop.PoiId);
                        stop.PointOfInterest = PoiConverter.ToDto(poi);
                    }
                    trip.PickUpDate = tripDetail.PickUpDate;
                    _tripDataAccess.Update(trip, false);
                }

                // If several stops share a type, the first one in stored order is used; a trip
                // with no such stop gets null here.
                var originStop = query.FirstOrDefault(t => t.StopType == (int)TripStopType.Origin);
                var destinationStop = query.FirstOrDefault(t => t.StopType == (int)TripStopType.Destination);

                // Null either when there is no stop of that type or when no loaded POI matches the
                // stop's PoIid.
                var origin = originStop != null ? pois.FirstOrDefault(x => x.Id == originStop.PoIid) : null;
                var destination = destinationStop != null ? pois.FirstOrDefault(x => x.Id == destinationStop.PoIid) : null;

                // The label is the POI's city and state, e.g. PoiCity "Dallas" and PoiSt "TX" give
                // "Dallas, TX". Without a POI it falls back to the trip's own Origin or
                // Destination text, then to an empty string. A null DriverId becomes 0.
                var item = new TripItem
                    {
                        TripOrderId = trip.Id,
                        Created = trip.Created,
                        PickUpDate = tripDetail == null ? trip.PickUpDate : tripDetail.PickUpDate,
                        Destination = destination != null ? $"{destination.PoiCity}, {destination.PoiSt}" : trip.Destination ?? string.Empty,
                        Origin = origin != null ? $"{origin.PoiCity}, {origin.PoiSt}" : trip.Origin ?? string.Empty,
                        DriverId = trip.DriverId ?? 0,
                        Position = i,
                        Status = (int)trip.TripStatus,
                        LoadReference = trip.LoadNumber
                    };
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Takes the first InProgress trip of the driver in the order SelectAll returns them and
        /// returns its full detail, or null when there is none.
        /// </summary>
        public TripOrder LoadCurTrip(int driverId)
        {
            var curTrip = _tripDataAccess.SelectAll().FirstOrDefault(x => x.TripStatus == TripOrderStatus.InProgress && x.DriverId == driverId);
            var result = curTrip == null ? null : LoadTripById(driverId, curTrip.Id);
            return result;
        }

        public void LoadSaveNewTrips()
        {
            // No local work: the sync service does the fetching and saving.
            _syncService.SyncTrips();
        }

        /// <summary>
        /// Conversion runs before the try block, so an exception thrown while converting reaches
        /// the caller instead of being logged and turned into false.
        /// </summary>
        public bool SaveNewTrips(IEnumerable<TripOrder> trips)
        {
            var tripDetails = trips
                .Select(trip => TripDetailConvertor.ToAggregatedEntity(trip))
                .ToList();

            try
            {

                var listTrip = new List<Trip>();
                var listTripStops = new List<Entities.DB.TripStop>();
                var listPoi = new List<Poi>();

                var tripComparer = new BaseEntityByIdEqualityComparer<Trip>();
                var tripStopComparer = new BaseEntityByIdEqualityComparer<Entities.DB.TripStop>();
                var poiComparer = new BaseEntityByIdEqualityComparer<Poi>();

                // Builds batch lists in which the first occurrence of an entity wins. A trip that
                // appears in two items is added once, and a POI shared by several trips' stops is
                // kept once.
                foreach (var item in tripDetails)
                {
                    var curTrip = item.Trip;
                    var hasTrip = listTrip.Contains(curTrip, tripComparer);
                    if (!hasTrip)
                    {
                        listTrip.Add(curTrip);
                    }

                    IEnumerable<Entities.DB.TripStop> curTripStops = item.TripStops;
                    // Except also removes duplicates inside item.TripStops itself, because it
                    // yields distinct elements.
                    curTripStops = curTripStops.Except(listTripStops, tripStopComparer);
                    listTripStops.AddRange(curTripStops);

                    IEnumerable<Poi> pois = item.Pois;
                    pois = pois.Except(listPoi, poiComparer);
                    listPoi.AddRange(pois);

                }

                // Whole tables are read so the batch can be compared against everything already
                // stored.
                var tripsInDb = _tripDataAccess.SelectAll();
                var tripStopsInDb = _tripStopDataAccess.SelectAll();
                var poiInDb = _poiDataAccess.SelectAll();


                // Entities the comparer finds equal to a stored row are dropped, not updated. A
                // trip already in the database keeps its stored values even if the incoming copy
                // differs.
                listTrip = listTrip.Except(tripsInDb, tripComparer).ToList();
                listTripStops = listTripStops.Except(tripStopsInDb, tripStopComparer).ToList();
                listPoi = listPoi.Except(poiInDb, poiComparer).ToList();

                // Inserts run in this order: trips, then stops, then POIs. Any exception is logged
                // and the method returns false; otherwise it returns true.
                _tripDataAccess.InsertAll(listTrip, false);
                _tripStopDataAccess.InsertAll(listTripStops, false);
                _poiDataAccess.InsertAll(listPoi, false);
            }
            catch (Exception exc)
            {
                exc.Log();
                return false;
            }

            return true;

        }

        /// <summary>
        /// Only Completed trips of this driver, newest Created first. Unlike the future list, this
        /// never fills in a missing PickUpDate.
        /// </summary>
        public IEnumerable<TripItem> LoadPastTripList(int driverId)
        {
            var result = new List<TripItem>();

            var trips = _tripDataAccess.SelectWhere(x =>
                (x.TripStatus == TripOrderStatus.Completed)
                && x.DriverId == driverId)
                .OrderByDescending(x => x.Created)
                .ToArray();

            var tripsStops = _tripStopDataAccess.SelectAll().ToArray();
            var pois = _poiDataAccess.SelectAll().ToArray();
            for (var i = 0; i < trips.Length; i++)
            {
                var trip = trips[i];
                var query = tripsStops.Where(x => x.TripId == trip.Id).ToArray();

                var originStop = query.FirstOrDefault(t => t.StopType == (int)TripStopType.Origin);
                var destinationStop = query.FirstOrDefault(t => t.StopType == (int)TripStopType.Destination);

                var origin = originStop != null ? pois.FirstOrDefault(x => x.Id == originStop.PoIid) : null;
                var destination = destinationStop != null ? pois.FirstOrDefault(x => x.Id == destinationStop.PoIid) : null;

                var item = new TripItem
                {
                    TripOrderId = trip.Id,
                    Created = trip.Created,
                    PickUpDate = trip.PickUpDate,
                    Destination = destination != null ? $"{destination.PoiCity}, {destination.PoiSt}" : trip.Destination ?? string.Empty,
                    Origin = origin != null ? $"{origin.PoiCity}, {origin.PoiSt}" : trip.Origin ?? string.Empty,
                    DriverId = trip.DriverId ?? 0,
                    Position = i,
                    Status = (int)trip.TripStatus,
                    LoadReference = trip.LoadNumber
                };
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Looks up the trip by id alone, without checking driver or status, and returns null when
        /// it is absent.
        /// </summary>
        public TripItem LoadTripItem(int tripId)
        {
            var trip = _tripDataAccess.Select(tripId);
            if (trip == null)
                return null;

            // Every stop and POI is loaded, although only this trip's stops are used.
            var tripsStops = _tripStopDataAccess.SelectAll().ToArray();
            var pois = _poiDataAccess.SelectAll().ToArray();

            var query = tripsStops.Where(x => x.TripId == trip.Id).ToArray();

            var originStop = query.FirstOrDefault(t => t.StopType == (int)TripStopType.Origin);
            var destinationStop = query.FirstOrDefault(t => t.StopType == (int)TripStopType.Destination);

            var origin = originStop != null ? pois.FirstOrDefault(x => x.Id == originStop.PoIid) : null;
            var destination = destinationStop != null ? pois.FirstOrDefault(x => x.Id == destinationStop.PoIid) : null;

            // Labels come only from POIs. Unlike the list loaders, there is no fallback to the
            // trip's Origin or Destination text, and Position is always 0.
            var result = new TripItem
            {
                TripOrderId = trip.Id,
                Created = trip.Created,
                PickUpDate = trip.PickUpDate,
                Destination = destination != null ? $"{destination.PoiCity}, {destination.PoiSt}" : string.Empty,
                Origin = origin != null ? $"{origin.PoiCity}, {origin.PoiSt}" : string.Empty,
                DriverId = trip.DriverId ?? 0,
                Position = 0,
                Status = (int)trip.TripStatus,
                LoadReference = trip.LoadNumber
            };

            return result;
        }

        /// <summary>
        /// Both the trip id and the driver id must match, so asking with another driver's id
        /// returns null even if the trip exists.
        /// </summary>
        public TripOrder LoadTripById(int driverId, int tripId)
        {
            var trip = _tripDataAccess
                .SelectAll()
                .FirstOrDefault(x => x.Id == tripId && x.DriverId == driverId);

            if (trip == null)
                return null;

            // Copies trip fields one by one; a field added to the entity or DTO is not carried
            // over unless it is added here.
            var result = new TripOrder
            {
                Id = trip.Id,
                DriverId = trip.DriverId,
                CoDriver = trip.CoDriver,
                ManagerId = trip.ManagerId,
                CompanyId = trip.CompanyId,
                CompanyName = trip.CompanyName,
                Created = trip.Created,
                CreatedBy = trip.CreatedBy,
                TripStatus = trip.TripStatus,
                ThirdPartyCompanyId = trip.ThirdPartyCompanyId,
                ThirdPartyManagerId = trip.ThirdPartyManagerId,
                ThirdPartyCompanyName = trip.ThirdPartyCompanyName,
                ThirdPartyManagerName = trip.ThirdPartyManagerName,
                Shipper = trip.Shipper,
                Broker = trip.Broker,
                Notes = trip.Notes,
                Modified = trip.Modified,
                ModifiedBy = trip.ModifiedBy,
                LoadNumber = trip.LoadNumber,
                EquipmentTypeId = trip.EquipmentTypeId,
                TrailerId = trip.TrailerId,
                VechicleId = trip.VechicleId,
                Origin = trip.Origin,
                Destination = trip.Destination,
                TotalWeight = trip.TotalWeight,
                TripStops = new List<TripStop>(),
                OdometerStart = trip.OdometerStart
            };

            // Stops are added in the order SelectWhere returns them, not sorted by Sequence.
            var tripStops = _tripStopDataAccess.SelectWhere(x => x.TripId == trip.Id).ToArray();
            foreach (var tripStop in tripStops)
            {
                var stop = new TripStop
                {
                    Id = tripStop.Id,
                    PoiId = tripStop.PoIid,
                    TripId = tripStop.TripId,
                    StopType = tripStop.StopType,
                    StopAction = tripStop.StopAction,
                    Notes = tripStop.Notes,
                    StopWeight = tripStop.StopWeight,
                    ContactName = tripStop.ContactName,
                    ContactPhone = tripStop.ContactPhone,
                    Sequence = tripStop.Sequence,
                    Created = tripStop.Created,
                    CreatedBy = tripStop.CreatedBy,
                    Arrival = tripStop.Arrival,
                    Departure = tripStop.Departure
                };

                // A missing POI is replaced by an empty Poi, so PointOfInterest is never null; its
                // fields then hold default values.
                var poi = _poiDataAccess.Select(tripStop.PoIid) ?? new Entities.DB.Poi();
                stop.PointOfInterest = new POI
                {
                    Id = poi.Id,
                    Name = poi.PoiName,
                    Address1 = poi.PoiAddress1,
                    PostalCode = poi.PoiZipCode,
                    City = poi.PoiCity,
                    State = poi.PoiSt,
                    AddressLat = poi.Lat,
                    AddressLong = poi.Lng
                };
                result.TripStops.Add(stop);
            }

            return result;
        }

    }
}
