/*
 * Converts trip check-ins between the database row, which stores the check-in type as an integer,
 * and the DTO, which carries it as the CheckInType's string value from GetStringValue. Reading
 * turns the integer into that string. Writing matches the string back against each known
 * CheckInType.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.Entities.Convertor
{
    public static class TripCheckinConverter
    {
        /// <summary>
        /// The stored integer is cast to CheckInType and turned into its string value, so the DTO's
        /// Type holds text rather than a number.
        /// </summary>
        public static TripCheckin ToDto(this DB.TripCheckin item)
        {
            return new TripCheckin 
            {
                SyncType = item.SyncType,
                Guid = item.Guid,
                Created = item.Created,
                Id = item.Id,
                CreatedBy = item.CreatedBy,
                Lat = item.Latitude,
                Accuracy = item.Accuracy,
                DriverId = item.DriverId,
                Long = item.Longitude,
                Notes = item.Notes,
                POI_Id = item.PoiId,
                TripId = item.TripId,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy,
                Odometer = item.Odometer,
                Type = ((CheckInType)item.CheckInType).GetStringValue()
            };
        }

        public static DB.TripCheckin ToEntity(this TripCheckin item)
        {
            // Arrive is the fallback: a Type that is null or matches none of the five string
            // values is stored as Arrive.
            CheckInType type = CheckInType.Arrive;
            // Matching uses ordinary string equality, so it is exact and case-sensitive. For
            // example, a Type equal to Depart's string value picks Depart, while the same text in
            // a different case falls back to Arrive.
            if(item.Type == CheckInType.Arrive.GetStringValue())
                type = CheckInType.Arrive;
            else if(item.Type == CheckInType.Depart.GetStringValue())
                type = CheckInType.Depart;
            else if(item.Type == CheckInType.InTransit.GetStringValue())
                type = CheckInType.InTransit;
            else if(item.Type == CheckInType.Loaded.GetStringValue())
                type = CheckInType.Loaded;
            else if(item.Type == CheckInType.Unloaded.GetStringValue())
                type = CheckInType.Unloaded;

            return new DB.TripCheckin 
            {
                SyncType = item.SyncType,
                Guid = item.Guid,
                Created = item.Created,
                Id = item.Id,
                CreatedBy = item.CreatedBy,
                Latitude = item.Lat,
                DriverId = item.DriverId,
                Longitude = item.Long,
                Accuracy = item.Accuracy,
                Notes = item.Notes,
                PoiId = item.POI_Id,
                TripId = item.TripId,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy,
                Odometer = item.Odometer,
                CheckInType = (int)type
            };
        }
    }
}
