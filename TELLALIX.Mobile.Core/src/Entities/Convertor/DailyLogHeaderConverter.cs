/*
 * Copies daily log header data field by field between three shapes: the web-service response, the
 * local database entity and the DTO the app works with. Service responses and stored rows both
 * become DTOs through ToDto, and DTOs go back to storage through ToEntity. A
 * database-to-DTO-to-database round trip therefore keeps every field the two overloads copy. None
 * of the methods checks for null, so a null item throws NullReferenceException on the first
 * property read.
 */
using System;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities.Convertor
{
    public static class DailyLogHeaderConverter
    {
        /// <summary>
        /// Builds a DTO from a service response. SyncType is not copied here, unlike in the
        /// database overload, so the DTO keeps whatever SyncType a new instance starts with.
        /// </summary>
        public static DailyLogHeader ToDto(this AccessLayer.WebService.DataContracts.Responses.LogHeader item)
        {
            return new DailyLogHeader
            {
                Id = item.Id,
                Date = item.Date,
                Guid = item.Guid,
                CarrierHQAddress = item.CarrierHQAddress,
                CarrierName = item.CarrierName,
                CoDriver = item.CoDriver,
                CreatedBy = item.CreatedBy,
                Created = item.Created,
                DriverId = item.DriverId,
                DriverMiles = item.DriverMiles,
                DutyCyclesId = item.DutyCyclesId,
                FleetDriverId = item.FleetDriverId,
                IsSigned = item.IsSigned,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy,
                Notes = item.Notes,
                OdemeterStart = item.OdemeterStart,
                OdometerEnd = item.OdometerEnd,
                ShippingNumber = item.ShippingNumber,
                TeamMiles = item.TeamMiles,
                TimeZoneId = item.TimeZoneId,
                TrailerId = item.TrailerId,
                TrailerNumber = item.TrailerNumber,
                TripId = item.TripId,
                VehicleId = item.VehicleId,
                VehicleNumber = item.VehicleNumber
            };
        }

        /// <summary>
        /// Builds a DTO from a stored row and carries SyncType across along with the header fields.
        /// Field names such as OdemeterStart are the same on both sides, so renaming one means
        /// changing each type and all three methods.
        /// </summary>
        public static DailyLogHeader ToDto(this DB.DailyLogHeader item)
        {
            return new DailyLogHeader
            {
                Id = item.Id,
                Date = item.Date,
                Guid = item.Guid,
                CarrierHQAddress = item.CarrierHQAddress,
                CarrierName = item.CarrierName,
                CoDriver = item.CoDriver,
                CreatedBy = item.CreatedBy,
                Created = item.Created,
                DriverId = item.DriverId,
                DriverMiles = item.DriverMiles,
                DutyCyclesId = item.DutyCyclesId,
                FleetDriverId = item.FleetDriverId,
                IsSigned = item.IsSigned,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy,
                Notes = item.Notes,
                OdemeterStart = item.OdemeterStart,
                OdometerEnd = item.OdometerEnd,
                ShippingNumber = item.ShippingNumber,
                TeamMiles = item.TeamMiles,
                TimeZoneId = item.TimeZoneId,
                TrailerId = item.TrailerId,
                TrailerNumber = item.TrailerNumber,
                TripId = item.TripId,
                VehicleId = item.VehicleId,
                VehicleNumber = item.VehicleNumber,
                SyncType = item.SyncType
            };
        }

        /// <summary>
        /// Builds a new database entity from a DTO. NeedSync is not assigned here. Id and CreatedBy
        /// are overwritten with the DTO's values, so their -1 defaults from the base entities do
        /// not survive.
        /// </summary>
        public static DB.DailyLogHeader ToEntity(this DailyLogHeader item)
        {
            // Modified and ModifiedBy are nullable on both sides, so a header that was never
            // edited keeps null through the copy.
            return new DB.DailyLogHeader()
            {
                Id = item.Id,
                Date = item.Date,
                Guid = item.Guid,
                CarrierHQAddress = item.CarrierHQAddress,
                CarrierName = item.CarrierName,
                CoDriver = item.CoDriver,
                CreatedBy = item.CreatedBy,
                Created = item.Created,
                DriverId = item.DriverId,
                DriverMiles = item.DriverMiles,
                DutyCyclesId = item.DutyCyclesId,
                FleetDriverId = item.FleetDriverId,
                IsSigned = item.IsSigned,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy,
                Notes = item.Notes,
                OdemeterStart = item.OdemeterStart,
                OdometerEnd = item.OdometerEnd,
                ShippingNumber = item.ShippingNumber,
                TeamMiles = item.TeamMiles,
                TimeZoneId = item.TimeZoneId,
                TrailerId = item.TrailerId,
                TrailerNumber = item.TrailerNumber,
                TripId = item.TripId,
                VehicleId = item.VehicleId,
                VehicleNumber = item.VehicleNumber,
                SyncType = item.SyncType
            };
        }
    }
}
