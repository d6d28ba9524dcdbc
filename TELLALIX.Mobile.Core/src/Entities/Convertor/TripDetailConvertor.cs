/*
 * Maps trip data between the TripOrder transfer object and the DB entities, using extension
 * methods. ToAggregatedEntity splits one order into a DB trip plus lists of stops and points of
 * interest, with one poi per stop. The ToEntity and ToDto methods copy a single trip or stop field
 * by field in either direction. Every method builds new objects from its argument alone and keeps
 * no shared state.
 */
using TELLALIX.Mobile.Core.Entities.DB;

namespace TELLALIX.Mobile.Core.Entities.Convertor
{
    using TELLALIX.Mobile.Core.Entities.DTO;

    using System.Collections.Generic;

    public static class TripDetailConvertor
    {
        /// <summary>
        /// Returns null for a null order. Otherwise TripStops must be non-null and every stop must
        /// carry a PointOfInterest, because both are dereferenced without checks.
        /// </summary>
        public static TripDetailsAggregationEntity ToAggregatedEntity(this TripOrder tripOrder)
        {
            if (tripOrder == null)
            {
                return null;
            }

            // Sets fewer fields than ToEntity. Sync type, company id, the pay and mileage figures,
            // commodity and appointment times are left at their defaults here.
            // ThirdPartyManagerName is not copied; it is built from Manager's first and last names
            // joined by a space, so "First" and "Last" give "First Last". When Manager is null, it
            // is an empty string.
            var trip = new DB.Trip
            {
                Broker = tripOrder.Broker,
                CoDriver = tripOrder.CoDriver,
                CompanyName = tripOrder.CompanyName,
                Created = tripOrder.Created,
                CreatedBy = tripOrder.CreatedBy,
                DriverId = tripOrder.DriverId,
                EquipmentTypeId = tripOrder.EquipmentTypeId,
                Id = tripOrder.Id,
                LoadNumber = tripOrder.LoadNumber,
                TripStatus = tripOrder.TripStatus,
                ThirdPartyCompanyId = tripOrder.ThirdPartyCompanyId,
                ThirdPartyManagerId = tripOrder.ThirdPartyManagerId,
                Shipper = tripOrder.Shipper,
                ThirdPartyCompanyName = tripOrder.ThirdPartyCompanyName,
                ThirdPartyManagerName = tripOrder.Manager != null ? tripOrder.Manager.FirstName + " " + tripOrder.Manager.LastName : string.Empty,
                Notes = tripOrder.Notes,
                ManagerId = tripOrder.ManagerId,
                Modified = tripOrder.Modified,
                ModifiedBy = tripOrder.ModifiedBy,
                TrailerId = tripOrder.TrailerId,
                VechicleId = tripOrder.VechicleId,
                Origin = tripOrder.Origin,
                Destination = tripOrder.Destination,
                TotalWeight = tripOrder.TotalWeight,
                PickUpDate = tripOrder.PickUpDate,
                Guid = tripOrder.Guid,
                OdometerStart = tripOrder.OdometerStart
            };

            // Both lists are filled in the same loop, so entry i of Pois belongs to stop i. Stops
            // that share a point of interest each add their own Poi entry with the same Id.
            var tripStops = new List<DB.TripStop>();
            var pois = new List<DB.Poi>();

            foreach (var tripStop in tripOrder.TripStops)
            {
                // Each stop's TripId is taken from the order rather than from the stop, which ties
                // every stop to this trip's Id. The DTO's PoiId is stored as PoIid.
                tripStops.Add(new DB.TripStop
                {
                    Arrival = tripStop.Arrival,
                    Created = tripStop.Created,
                    Departure = tripStop.Departure,
                    CreatedBy = tripStop.CreatedBy,
                    Id = tripStop.Id,
                    Notes = tripStop.Notes,
                    PoIid = tripStop.PoiId,
                    Sequence = tripStop.Sequence,
                    StopAction = tripStop.StopAction,
                    StopType = tripStop.StopType,
                    StopWeight = tripStop.StopWeight,
                    ContactName = tripStop.ContactName,
                    ContactPhone = tripStop.ContactPhone,
                    TripId = tripOrder.Id,
                    Modified = tripStop.Modified,
                    ModifiedBy = tripStop.ModifiedBy,
                    Guid = tripStop.Guid,
                });

                // Each stop must carry a PointOfInterest; a null one throws as soon as its Id is
                // read below.
                var poi = tripStop.PointOfInterest;

                // Maps the DTO's address fields onto the entity's names: AddressLat and
                // AddressLong become Lat and Lng, PostalCode becomes PoiZipCode, and State becomes
                // PoiSt.
                pois.Add(new DB.Poi
                {
                    Id = poi.Id,
                    Lat = poi.AddressLat,
                    Lng = poi.AddressLong,
                    PoiAddress1 = poi.Address1,
                    PoiCity = poi.City,
                    PoiZipCode = poi.PostalCode,
                    PoiName = poi.Name,
                    PoiSt = poi.State
                });
            }

            // An order with no stops yields a trip with two empty lists rather than null ones.
            var result = new TripDetailsAggregationEntity
            {
                Trip = trip,
                TripStops = tripStops,
                Pois = pois
            };

            return result;
        }

        /// <summary>
        /// Copies the trip fields one to one, including sync type, company id, pay, mileage and
        /// appointment times. Stops and points of interest are not converted here, and a null item
        /// throws because nothing checks for it.
        /// </summary>
        public static DB.Trip ToEntity(this TripOrder item)
        {
            return new DB.Trip
            {
                Guid = item.Guid,
                Created = item.Created,
                SyncType = item.SyncType,
                Notes = item.Notes,
                DriverId = item.DriverId,
                Id = item.Id,
                Broker = item.Broker,
                CoDriver = item.CoDriver,
                CompanyId = item.CompanyId,
                CompanyName = item.CompanyName,
                CreatedBy = item.CreatedBy,
                Destination = item.Destination,
                EquipmentTypeId = item.EquipmentTypeId,
                LoadNumber = item.LoadNumber,
                ManagerId = item.ManagerId,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy,
                Origin = item.Origin,
                PickUpDate = item.PickUpDate,
                Shipper = item.Shipper,
                ThirdPartyCompanyId = item.ThirdPartyCompanyId,
                ThirdPartyCompanyName = item.ThirdPartyCompanyName,
                ThirdPartyManagerId = item.ThirdPartyManagerId,
                ThirdPartyManagerName = item.ThirdPartyManagerName,
                TotalWeight = item.TotalWeight,
                TrailerId = item.TrailerId,
                TripStatus = item.TripStatus,
                VechicleId = item.VechicleId,
                TotalPay = item.TotalPay,
                AppointmentStart = item.AppointmentStart,
                Commodity = item.Commodity,
                EmptyPaidMiles = item.EmptyPaidMiles,
                FuelSurcharge = item.FuelSurcharge,
                LineHaulPay = item.LineHaulPay,
                LoadedPaidMiles = item.LoadedPaidMiles,
                OdometerStart = item.OdometerStart,
                OtherPay = item.OtherPay,
                AppointmentEnd = item.AppointmentEnd
            };
        }

        /// <summary>
        /// Builds a new TripOrder from a stored trip. TripStops and Manager are not set here, so
        /// callers that need stops convert each one with the TripStop overload below.
        /// </summary>
        public static TripOrder ToDto(this DB.Trip item)
        {
            return new TripOrder
            {
                Guid = item.Guid,
                Created = item.Created,
                SyncType = item.SyncType,
                Notes = item.Notes,
                DriverId = item.DriverId,
                Id = item.Id,
                Broker = item.Broker,
                CoDriver = item.CoDriver,
                CompanyId = item.CompanyId,
                CompanyName = item.CompanyName,
                CreatedBy = item.CreatedBy,
                Destination = item.Destination,
                EquipmentTypeId = item.EquipmentTypeId,
                LoadNumber = item.LoadNumber,
                ManagerId = item.ManagerId,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy,
                Origin = item.Origin,
                Shipper = item.Shipper,
                ThirdPartyCompanyId = item.ThirdPartyCompanyId,
                ThirdPartyCompanyName = item.ThirdPartyCompanyName,
                ThirdPartyManagerId = item.ThirdPartyManagerId,
                ThirdPartyManagerName = item.ThirdPartyManagerName,
                TotalWeight = item.TotalWeight,
                TrailerId = item.TrailerId,
                TripStatus = item.TripStatus,
                VechicleId = item.VechicleId,
                TotalPay = item.TotalPay,
                AppointmentStart = item.AppointmentStart,
                Commodity = item.Commodity,
                EmptyPaidMiles = item.EmptyPaidMiles,
                FuelSurcharge = item.FuelSurcharge,
                LineHaulPay = item.LineHaulPay,
                LoadedPaidMiles = item.LoadedPaidMiles,
                OdometerStart = item.OdometerStart,
                OtherPay = item.OtherPay,
                AppointmentEnd = item.AppointmentEnd
            };
        }

        /// <summary>
        /// Converts a stored stop back to the TripStop DTO, renaming PoIid to PoiId; only the
        /// listed scalar fields are copied.
        /// </summary>
        public static TripStop ToDto(this DB.TripStop item)
        {
            return new TripStop
            {
                Arrival = item.Arrival,
                Created = item.Created,
                Departure = item.Departure,
                CreatedBy = item.CreatedBy,
                Id = item.Id,
                Notes = item.Notes,
                PoiId = item.PoIid,
                Sequence = item.Sequence,
                StopAction = item.StopAction,
                StopType = item.StopType,
                StopWeight = item.StopWeight,
                ContactName = item.ContactName,
                ContactPhone = item.ContactPhone,
                TripId = item.TripId,
                Guid = item.Guid,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy
            };
        }

        /// <summary>
        /// Inverse of the stop overload above. Here TripId comes from the stop itself, unlike
        /// ToAggregatedEntity, which forces the order's Id onto every stop.
        /// </summary>
        public static DB.TripStop ToEntity(this TripStop item)
        {
            return new DB.TripStop
            {
                Arrival = item.Arrival,
                Created = item.Created,
                Departure = item.Departure,
                CreatedBy = item.CreatedBy,
                Id = item.Id,
                Notes = item.Notes,
                PoIid = item.PoiId,
                Sequence = item.Sequence,
                StopAction = item.StopAction,
                StopType = item.StopType,
                StopWeight = item.StopWeight,
                ContactName = item.ContactName,
                ContactPhone = item.ContactPhone,
                TripId = item.TripId,
                Guid = item.Guid,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy
            };
        }
    }
}
