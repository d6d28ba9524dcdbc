/*
 * Maps driver status log events between the web-service response, the local database row and the
 * DTO. The DTO holds the status as the DriverStatus enum and the database row holds it as a plain
 * integer; each method converts it with a direct cast. All three methods copy the same fields,
 * including position, accuracy, and the State name alongside StateId.
 */
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.Entities.Convertor
{
    public static class LogEventConverter
    {
        /// <summary>
        /// The cast does not validate: a status number with no matching DriverStatus member still
        /// comes through as that number.
        /// </summary>
        public static LogEvent ToDto(this AccessLayer.WebService.DataContracts.Responses.LogEvent item)
        {
            return new LogEvent
            {
                City = item.City,
                CountryId = item.CountryId,
                Created = item.Created,
                CreatedBy = item.CreatedBy,
                DailyLogHeaderId = item.DailyLogHeaderId,
                Guid = item.Guid,
                Id = item.Id,
                Lat = item.Lat,
                Long = item.Long,
                Accuracy = item.Accuracy,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy,
                Notes = item.Notes,
                Started = item.Started,
                StateId = item.StateId,
                State = item.State,
                Status = (DriverStatus)item.Status
            };
        }

        /// <summary>
        /// Reverses ToEntity: the stored integer is cast back to DriverStatus. For example, a row
        /// written from a status whose value is 2 reads back as that same member.
        /// </summary>
        public static LogEvent ToDto(this DB.LogEvent item)
        {
            return new LogEvent
            {
                City = item.City,
                CountryId = item.CountryId,
                Created = item.Created,
                CreatedBy = item.CreatedBy,
                DailyLogHeaderId = item.DailyLogHeaderId,
                Guid = item.Guid,
                Id = item.Id,
                Lat = item.Lat,
                Long = item.Long,
                Accuracy = item.Accuracy,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy,
                Notes = item.Notes,
                Started = item.Started,
                StateId = item.StateId,
                Status = (DriverStatus)item.Status,
                State = item.State
            };
        }

        /// <summary>
        /// The (int) cast stores the enum's underlying number, so renumbering or reordering
        /// DriverStatus members changes what existing rows read back as.
        /// </summary>
        public static DB.LogEvent ToEntity(this LogEvent item)
        {
            return new DB.LogEvent
            {
                City = item.City,
                CountryId = item.CountryId,
                Created = item.Created,
                CreatedBy = item.CreatedBy,
                DailyLogHeaderId = item.DailyLogHeaderId,
                Guid = item.Guid,
                Id = item.Id,
                Lat = item.Lat,
                Long = item.Long,
                Accuracy = item.Accuracy,
                Modified = item.Modified,
                ModifiedBy = item.ModifiedBy,
                Notes = item.Notes,
                Started = item.Started,
                StateId = item.StateId,
                Status = (int)item.Status,
                State = item.State
            };
        }
    }
}
